// Text ids (Configures.GetInfo) of the admin and task panels.
public enum ErrorDefine
{
    use_lang = 14001,
    sell_lang = 14002,
    stopUsing_lang = 14003,
    TheAdmin_1_lang = 14004,
    AdmDura_lang = 14005,
    AdmColdDura_lang = 14006,
    RareItemOnTV_lang = 14007,
    EpicItemOnTV_lang = 14008,
    LegendItemOnTV_lang = 14009,
    period_lang = 14010,
    adminTitle_lang = 14011,
    adminOpenMessage_lang = 14012, // {0} = unlock level
    Collect_1_lang = 14013,
    MainCaption_lang = 14014,
}
