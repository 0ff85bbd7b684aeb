namespace Modele
{
    public class Klient
    {
        public object WorDictionary { get; set; }
        public string Katalog { get; set; }
        public string Pakiet { get; set; }
        public string PakietAktualizatora { get; set; }
    }
}
