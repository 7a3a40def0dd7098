// Text ids (Configures.GetInfo) of the admin and task panels.
public enum ErrorDefine
{
    use_lang = 14201,
    sell_lang = 14202,
    stopUsing_lang = 14203,
    TheAdmin_1_lang = 14204,
    AdmDura_lang = 14205,
    AdmColdDura_lang = 14206,
    RareItemOnTV_lang = 14207,
    EpicItemOnTV_lang = 14208,
    LegendItemOnTV_lang = 14209,
    period_lang = 14210,
    adminTitle_lang = 14211,
    adminOpenMessage_lang = 14212, // {0} = unlock level
    Collect_1_lang = 14213,
    MainCaption_lang = 14214,
}
