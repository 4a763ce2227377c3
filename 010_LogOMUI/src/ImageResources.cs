using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

/// <summary>
/// Strongly typed access to the image resources of the application.
/// </summary>
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
[DebuggerNonUserCode]
internal sealed class ImageResources
{
    private static ResourceManager resourceMan;
    private static CultureInfo resourceCulture;

    internal ImageResources()
    {
    }

    internal static ResourceManager GetResourceManager()
    {
        if (resourceMan == null)
        {
            resourceMan = new BlankImageResourceManager(StringTable.ec(1076329510), typeof(ImageResources).Assembly);
        }
        return resourceMan;
    }

    internal static CultureInfo GetResourceCulture()
    {
        return resourceCulture;
    }

    internal static void SetResourceCulture(CultureInfo value)
    {
        resourceCulture = value;
    }

    private static Bitmap GetBitmap(int key)
    {
        return (Bitmap)GetResourceManager().GetObject(StringTable.ec(key), resourceCulture);
    }

    internal static Bitmap GetImage001() { return GetBitmap(1076329497); }
    internal static Bitmap GetImage002() { return GetBitmap(1076329484); }
    internal static Bitmap GetImage003() { return GetBitmap(1076329479); }
    internal static Bitmap GetImage004() { return GetBitmap(1076329466); }
    internal static Bitmap GetImage005() { return GetBitmap(1076329453); }
    internal static Bitmap GetImage006() { return GetBitmap(1076329447); }
    internal static Bitmap GetImage007() { return GetBitmap(1076329414); }
    internal static Bitmap GetImage008() { return GetBitmap(1076329400); }
    internal static Bitmap GetImage009() { return GetBitmap(1076329368); }
    internal static Bitmap GetImage010() { return GetBitmap(1076329312); }
    internal static Bitmap GetImage011() { return GetBitmap(1076329259); }
    internal static Bitmap GetImage012() { return GetBitmap(1076329202); }
    internal static Bitmap GetImage013() { return GetBitmap(1076329145); }
    internal static Bitmap GetImage014() { return GetBitmap(1076329088); }
    internal static Bitmap GetImage015() { return GetBitmap(1076329039); }
    internal static Bitmap GetImage016() { return GetBitmap(1076328986); }
    internal static Bitmap GetImage017() { return GetBitmap(1076328933); }
    internal static Bitmap GetImage018() { return GetBitmap(1076328921); }
    internal static Bitmap GetImage019() { return GetBitmap(1076328848); }
    internal static Bitmap GetImage020() { return GetBitmap(1076328801); }
    internal static Bitmap GetImage021() { return GetBitmap(1076328683); }
    internal static Bitmap GetImage022() { return GetBitmap(1076328644); }
    internal static Bitmap GetImage023() { return GetBitmap(1076328634); }
    internal static Bitmap GetImage024() { return GetBitmap(1076328590); }
    internal static Bitmap GetImage025() { return GetBitmap(1076328556); }
    internal static Bitmap GetImage026() { return GetBitmap(1076328526); }
    internal static Bitmap GetImage027() { return GetBitmap(1076328496); }
    internal static Bitmap GetImage028() { return GetBitmap(1076328460); }
    internal static Bitmap GetImage029() { return GetBitmap(1076316138); }
    internal static Bitmap GetImage030() { return GetBitmap(1076316093); }
    internal static Bitmap GetImage031() { return GetBitmap(1076316053); }
    internal static Bitmap GetImage032() { return GetBitmap(1076316027); }
    internal static Bitmap GetImage033() { return GetBitmap(1076315987); }
    internal static Bitmap GetImage034() { return GetBitmap(1076315953); }
    internal static Bitmap GetImage035() { return GetBitmap(1076315933); }
    internal static Bitmap GetImage036() { return GetBitmap(1076315918); }
    internal static Bitmap GetImage037() { return GetBitmap(1076315900); }
    internal static Bitmap GetImage038() { return GetBitmap(1076315880); }
    internal static Bitmap GetImage039() { return GetBitmap(1076315860); }
    internal static Bitmap GetImage040() { return GetBitmap(1076315844); }
    internal static Bitmap GetImage041() { return GetBitmap(1076340651); }
    internal static Bitmap GetImage042() { return GetBitmap(1076315818); }
    internal static Bitmap GetImage043() { return GetBitmap(1076315795); }
    internal static Bitmap GetImage044() { return GetBitmap(1076315761); }
    internal static Bitmap GetImage045() { return GetBitmap(1076315738); }
    internal static Bitmap GetImage046() { return GetBitmap(1076315710); }
    internal static Bitmap GetImage047() { return GetBitmap(1076315685); }
    internal static Bitmap GetImage048() { return GetBitmap(1076315662); }
    internal static Bitmap GetImage049() { return GetBitmap(1076315634); }
    internal static Bitmap GetImage050() { return GetBitmap(1076315617); }
    internal static Bitmap GetImage051() { return GetBitmap(1076315604); }
    internal static Bitmap GetImage052() { return GetBitmap(1076315599); }
    internal static Bitmap GetImage053() { return GetBitmap(1076315575); }
    internal static Bitmap GetImage054() { return GetBitmap(1076315559); }
    internal static Bitmap GetImage055() { return GetBitmap(1076315525); }
    internal static Bitmap GetImage056() { return GetBitmap(1076315502); }
    internal static Bitmap GetImage057() { return GetBitmap(1076315465); }
    internal static Bitmap GetImage058() { return GetBitmap(1076315428); }
    internal static Bitmap GetImage059() { return GetBitmap(1076315392); }
    internal static Bitmap GetImage060() { return GetBitmap(1076315362); }
    internal static Bitmap GetImage061() { return GetBitmap(1076315331); }
    internal static Bitmap GetImage062() { return GetBitmap(1076315303); }
    internal static Bitmap GetImage063() { return GetBitmap(1076315267); }
    internal static Bitmap GetImage064() { return GetBitmap(1076315230); }
    internal static Bitmap GetImage065() { return GetBitmap(1076315195); }
    internal static Bitmap GetImage066() { return GetBitmap(1076315171); }
    internal static Bitmap GetImage067() { return GetBitmap(1076315152); }
    internal static Bitmap GetImage068() { return GetBitmap(1076315111); }
    internal static Bitmap GetImage069() { return GetBitmap(1076315069); }
    internal static Bitmap GetImage070() { return GetBitmap(1076315038); }
    internal static Bitmap GetImage071() { return GetBitmap(1076315013); }
    internal static Bitmap GetImage072() { return GetBitmap(1076314983); }
    internal static Bitmap GetImage073() { return GetBitmap(1076314958); }
    internal static Bitmap GetImage074() { return GetBitmap(1076314916); }
    internal static Bitmap GetImage075() { return GetBitmap(1076314880); }
    internal static Bitmap GetImage076() { return GetBitmap(1076314842); }
    internal static Bitmap GetImage077() { return GetBitmap(1076314813); }
    internal static Bitmap GetImage078() { return GetBitmap(1076314778); }
    internal static Bitmap GetImage079() { return GetBitmap(1076314756); }
    internal static Bitmap GetImage080() { return GetBitmap(1076314740); }
    internal static Bitmap GetImage081() { return GetBitmap(1076314727); }
    internal static Bitmap GetImage082() { return GetBitmap(1076314698); }
    internal static Bitmap GetImage083() { return GetBitmap(1076314685); }
    internal static Bitmap GetImage084() { return GetBitmap(1076314669); }
    internal static Bitmap GetImage085() { return GetBitmap(1076314653); }
    internal static Bitmap GetImage086() { return GetBitmap(1076314637); }
    internal static Bitmap GetImage087() { return GetBitmap(1076314621); }
    internal static Bitmap GetImage088() { return GetBitmap(1076314605); }
    internal static Bitmap GetImage089() { return GetBitmap(1076314589); }
    internal static Bitmap GetImage090() { return GetBitmap(1076314573); }
    internal static Bitmap GetImage091() { return GetBitmap(1076314557); }
    internal static Bitmap GetImage092() { return GetBitmap(1076314541); }
    internal static Bitmap GetImage093() { return GetBitmap(1076314525); }
    internal static Bitmap GetImage094() { return GetBitmap(1076314509); }
    internal static Bitmap GetImage095() { return GetBitmap(1076314493); }
    internal static Bitmap GetImage096() { return GetBitmap(1076314477); }
    internal static Bitmap GetImage097() { return GetBitmap(1076314461); }
    internal static Bitmap GetImage098() { return GetBitmap(1076314445); }
    internal static Bitmap GetImage099() { return GetBitmap(1076314429); }
    internal static Bitmap GetImage100() { return GetBitmap(1076314413); }
    internal static Bitmap GetImage101() { return GetBitmap(1076314397); }
    internal static Bitmap GetImage102() { return GetBitmap(1076314381); }
    internal static Bitmap GetImage103() { return GetBitmap(1076314365); }
    internal static Bitmap GetImage104() { return GetBitmap(1076314349); }
    internal static Bitmap GetImage105() { return GetBitmap(1076314333); }
    internal static Bitmap GetImage106() { return GetBitmap(1076314317); }
    internal static Bitmap GetImage107() { return GetBitmap(1076314301); }
    internal static Bitmap GetImage108() { return GetBitmap(1076314285); }
    internal static Bitmap GetImage109() { return GetBitmap(1076314269); }
    internal static Bitmap GetImage110() { return GetBitmap(1076314253); }
    internal static Bitmap GetImage111() { return GetBitmap(1076314237); }
    internal static Bitmap GetImage112() { return GetBitmap(1076314221); }
    internal static Bitmap GetImage113() { return GetBitmap(1076314205); }
    internal static Bitmap GetImage114() { return GetBitmap(1076314189); }
    internal static Bitmap GetImage115() { return GetBitmap(1076314173); }
    internal static Bitmap GetImage116() { return GetBitmap(1076314157); }
    internal static Bitmap GetImage117() { return GetBitmap(1076314141); }
    internal static Bitmap GetImage118() { return GetBitmap(1076314125); }
    internal static Bitmap GetImage119() { return GetBitmap(1076318205); }
    internal static Bitmap GetImage120() { return GetBitmap(1076318189); }
    internal static Bitmap GetImage121() { return GetBitmap(1076318173); }
    internal static Bitmap GetImage122() { return GetBitmap(1076318157); }
    internal static Bitmap GetImage123() { return GetBitmap(1076318141); }
    internal static Bitmap GetImage124() { return GetBitmap(1076318125); }
    internal static Bitmap GetImage125() { return GetBitmap(1076318109); }
    internal static Bitmap GetImage126() { return GetBitmap(1076318093); }
    internal static Bitmap GetImage127() { return GetBitmap(1076318077); }
    internal static Bitmap GetImage128() { return GetBitmap(1076318061); }
    internal static Bitmap GetImage129() { return GetBitmap(1076318045); }
    internal static Bitmap GetImage130() { return GetBitmap(1076318029); }
    internal static Bitmap GetImage131() { return GetBitmap(1076318013); }
    internal static Bitmap GetImage132() { return GetBitmap(1076317997); }
    internal static Bitmap GetImage133() { return GetBitmap(1076317981); }
    internal static Bitmap GetImage134() { return GetBitmap(1076317965); }
    internal static Bitmap GetImage135() { return GetBitmap(1076317949); }
    internal static Bitmap GetImage136() { return GetBitmap(1076317933); }
    internal static Bitmap GetImage137() { return GetBitmap(1076317917); }
    internal static Bitmap GetImage138() { return GetBitmap(1076317901); }
    internal static Bitmap GetImage139() { return GetBitmap(1076317885); }
    internal static Bitmap GetImage140() { return GetBitmap(1076317869); }
    internal static Bitmap GetImage141() { return GetBitmap(1076317853); }
    internal static Bitmap GetImage142() { return GetBitmap(1076317837); }
    internal static Bitmap GetImage143() { return GetBitmap(1076317821); }
    internal static Bitmap GetImage144() { return GetBitmap(1076317805); }
    internal static Bitmap GetImage145() { return GetBitmap(1076317789); }
    internal static Bitmap GetImage146() { return GetBitmap(1076317773); }
    internal static Bitmap GetImage147() { return GetBitmap(1076317757); }
    internal static Bitmap GetImage148() { return GetBitmap(1076317741); }
    internal static Bitmap GetImage149() { return GetBitmap(1076317725); }
    internal static Bitmap GetImage150() { return GetBitmap(1076317709); }
    internal static Bitmap GetImage151() { return GetBitmap(1076317693); }
    internal static Bitmap GetImage152() { return GetBitmap(1076317677); }
    internal static Bitmap GetImage153() { return GetBitmap(1076317661); }
    internal static Bitmap GetImage154() { return GetBitmap(1076317645); }
    internal static Bitmap GetImage155() { return GetBitmap(1076317629); }
    internal static Bitmap GetImage156() { return GetBitmap(1076317613); }
    internal static Bitmap GetImage157() { return GetBitmap(1076317597); }
    internal static Bitmap GetImage158() { return GetBitmap(1076317581); }
    internal static Bitmap GetImage159() { return GetBitmap(1076317565); }
    internal static Bitmap GetImage160() { return GetBitmap(1076317549); }
    internal static Bitmap GetImage161() { return GetBitmap(1076317533); }
    internal static Bitmap GetImage162() { return GetBitmap(1076317517); }
    internal static Bitmap GetImage163() { return GetBitmap(1076317501); }
    internal static Bitmap GetImage164() { return GetBitmap(1076317482); }
    internal static Bitmap GetImage165() { return GetBitmap(1076317463); }
    internal static Bitmap GetImage166() { return GetBitmap(1076317436); }
    internal static Bitmap GetImage167() { return GetBitmap(1076317417); }
    internal static Bitmap GetImage168() { return GetBitmap(1076317387); }
    internal static Bitmap GetImage169() { return GetBitmap(1076317367); }
    internal static Bitmap GetImage170() { return GetBitmap(1076317330); }
    internal static Bitmap GetImage171() { return GetBitmap(1076317317); }
    internal static Bitmap GetImage172() { return GetBitmap(1076317311); }
    internal static Bitmap GetImage173() { return GetBitmap(1076317298); }
    internal static Bitmap GetImage174() { return GetBitmap(1076317285); }
    internal static Bitmap GetImage175() { return GetBitmap(1076317262); }
    internal static Bitmap GetImage176() { return GetBitmap(1076317249); }
    internal static Bitmap GetImage177() { return GetBitmap(1076317221); }
    internal static Bitmap GetImage178() { return GetBitmap(1076317202); }
    internal static Bitmap GetImage179() { return GetBitmap(1076317180); }
    internal static Bitmap GetImage180() { return GetBitmap(1076317164); }
    internal static Bitmap GetImage181() { return GetBitmap(1076317148); }
    internal static Bitmap GetImage182() { return GetBitmap(1076317121); }
    internal static Bitmap GetImage183() { return GetBitmap(1076317094); }
    internal static Bitmap GetImage184() { return GetBitmap(1076317067); }
    internal static Bitmap GetImage185() { return GetBitmap(1076317054); }
    internal static Bitmap GetImage186() { return GetBitmap(1076317040); }
    internal static Bitmap GetImage187() { return GetBitmap(1076317033); }
    internal static Bitmap GetImage188() { return GetBitmap(1076317013); }
    internal static Bitmap GetImage189() { return GetBitmap(1076316992); }
    internal static Bitmap GetImage190() { return GetBitmap(1076316982); }
    internal static Bitmap GetImage191() { return GetBitmap(1076316966); }
    internal static Bitmap GetImage192() { return GetBitmap(1076316948); }
    internal static Bitmap GetImage193() { return GetBitmap(1076316936); }
    internal static Bitmap GetImage194() { return GetBitmap(1076316908); }
    internal static Bitmap GetImage195() { return GetBitmap(1076316895); }
    internal static Bitmap GetImage196() { return GetBitmap(1076316868); }
    internal static Bitmap GetImage197() { return GetBitmap(1076316838); }
    internal static Bitmap GetImage198() { return GetBitmap(1076316796); }
    internal static Bitmap GetImage199() { return GetBitmap(1076316765); }
    internal static Bitmap GetImage200() { return GetBitmap(1076316740); }
    internal static Bitmap GetImage201() { return GetBitmap(1076316724); }
    internal static Bitmap GetImage202() { return GetBitmap(1076316704); }
    internal static Bitmap GetImage203() { return GetBitmap(1076316689); }
    internal static Bitmap GetImage204() { return GetBitmap(1076316670); }
    internal static Bitmap GetImage205() { return GetBitmap(1076316635); }
    internal static Bitmap GetImage206() { return GetBitmap(1076316597); }
    internal static Bitmap GetImage207() { return GetBitmap(1076316585); }
    internal static Bitmap GetImage208() { return GetBitmap(1076316571); }
    internal static Bitmap GetImage209() { return GetBitmap(1076316549); }
    internal static Bitmap GetImage210() { return GetBitmap(1076316535); }
    internal static Bitmap GetImage211() { return GetBitmap(1076316504); }
    internal static Bitmap GetImage212() { return GetBitmap(1076316480); }
    internal static Bitmap GetImage213() { return GetBitmap(1076316458); }
    internal static Bitmap GetImage214() { return GetBitmap(1076316437); }
}
