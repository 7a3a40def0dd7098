// A vehicle box waiting to drop on a track
public class RewardBoxInfo
{
    public AddAutomobileSrcType Type { get; set; }
    public int Id { get; set; }
    public int Num { get; set; }
}
