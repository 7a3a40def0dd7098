/*
 * Loading subscribes the empty Test handler to Upgrade once per InitWithJson call. Saving raises
 * Upgrade and returns an empty JsonData.
 */
using System;
using LitJson;

public class CardInfo:ModelInfoBase
{
    public override JsonData GetJsonData()
    {
        JsonData data = new JsonData();
        if (Upgrade != null)
            Upgrade(this, new EventArgs());
        return data;
    }

    public override bool InitWithJson(JsonData data)
    {
        Upgrade += Test;
        return true;
    }

    public void Test(object sender,EventArgs args)
    {

    }

    public event EventHandler Upgrade;
}
