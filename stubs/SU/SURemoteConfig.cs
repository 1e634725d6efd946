// Stand-in for the studio SDK's remote config unit: answers its defaults (set in the inspector).
public class SURemoteConfig : BaseSUUnit
{
    public int Level_show_related_app;
    public int Level_hide_related_app;
    public string Related_app_url = "";
    public string Icon_Url = "";
}
