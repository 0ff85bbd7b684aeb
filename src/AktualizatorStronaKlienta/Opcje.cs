/*
 * Defines the command-line options that Program parses with the CommandLine library: action,
 * client number, connection string, password and FTP user, server and password. None is marked
 * required, so an absent option stays null.
 */
using CommandLine;

namespace AktualizatorStronaKlienta
{
    public class Opcje
    {
        [Option('a', "akcja")]
        public string akcja { get; set; }

        [Option('k', "klient")]
        public string klient { get; set; }

        [Option('c', "connectionString")]
        public string connectionString { get; set; }

        [Option('h', "haslo")]
        public string haslo { get; set; }

        [Option('u', "ftpuser")]
        public string ftpUser { get; set; }

        [Option('f', "ftpserver")]
        public string ftpServer { get; set; }

        [Option('p', "ftpPass")]
        public string ftpPass { get; set; }
    }
}
