// Stats ids of the UFO guide.
public enum StatDef
{
    ufo_click = 13001,
    ufo_ads_click = 13002,
}
