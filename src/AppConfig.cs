/// <summary>
/// Static holder for the config asset that InitADSManager loads.
/// </summary>
public class AppConfig
{
    public static WeldaDorAppConfig myWeldaDorAppConfig;
}
