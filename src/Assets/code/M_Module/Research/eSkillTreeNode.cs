// Science tree links (talent type) read by ScienceTree.GetValue.
public enum eSkillTreeNode
{
    energy_mine = 1, // energy-lock cost and time talents sit in link 1
}
