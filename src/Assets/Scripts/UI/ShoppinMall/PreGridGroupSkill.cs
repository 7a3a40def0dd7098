// The grid of the talent point entries.
public class PreGridGroupSkill : PreGridGroupNormal
{
}
