/*
 * Holds an organisation name, starting as DEMO, and a list of licence modules.
 */
namespace Evrolor.Common.Licence
{
    public class LizenzPP 
    {
        private string _orgName = "DEMO";
        private LizenzModulListe _licList = new LizenzModulListe();
    }
}
