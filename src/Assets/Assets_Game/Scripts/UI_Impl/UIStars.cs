// Prestige stars: UIPrestigeMainUIStars under the name the counters use.
public class UIStars : UIPrestigeMainUIStars
{
    public void SetStarLevel(int nLevel)
    {
        SetLevel(nLevel);
    }
}
