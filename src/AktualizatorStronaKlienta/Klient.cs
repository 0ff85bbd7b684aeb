/*
 * Holds one client's live site directory and the paths of its site and updater packages.
 */
namespace Modele
{
    public class Klient
    {
        public object WorkflowDictionary { get; set; }
        public string Katalog { get; set; }
        public string Pakiet { get; set; }
        public string PakietAktualizatora { get; set; }
    }
}
