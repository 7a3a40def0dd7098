// Kinds of rewards counted in UserInfo; a value is also the ads point that grants it
public enum RewardType
{
    REWARD_ADVENTURE_TIME = 101,
}
