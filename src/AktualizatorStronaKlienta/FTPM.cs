/*
 * Downloads one client's JSON text over FTP, reading a file named after the client number at the
 * server root with the given credentials.
 */
using System.IO;
using System.Net;

namespace GlobalHelper
{
    public static class FTPM
    {
        public static string FtpWebRequestPobierzKlienta(int klient, string serwer, string uzytkownik, string haslo)
        {
            var zadanie = (FtpWebRequest)WebRequest.Create("ftp://" + serwer + "/" + klient + ".json");
            zadanie.Credentials = new NetworkCredential(uzytkownik, haslo);
            return new StreamReader(zadanie.GetResponse().GetResponseStream()).ReadToEnd();
        }
    }
}
