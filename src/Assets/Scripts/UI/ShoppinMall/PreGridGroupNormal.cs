// A grid of three mall entries.
public class PreGridGroupNormal : PreGroupBase
{
}
