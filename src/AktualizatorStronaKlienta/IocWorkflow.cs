/*
 * Runs the file and database steps of updating a client site, working on sibling directories of
 * Klient.Katalog. Klient, ConnectionString and Haslo must be set before any step runs.
 * WykonajPrzygotowanieDoAktualizacji copies the package into Katalog.nowa. The later steps read
 * that directory: the simulation applies the SQL scripts and rolls them back, the update commits
 * them and copies the files over Katalog, and DokonczProcess removes the .nowa and .kopia
 * directories.
 */
using log4net;
using log4net.Appender;
using Modele;
using Npgsql;
using System;
using System.IO;
using System.Linq;

namespace AktualizatorStronaKlientaLib
{
    public static class IocWorkflow
    {
        private static ILog logger = LogManager.GetLogger(typeof(IocWorkflow));

        public static Klient Klient { get; set; }
        public static string ConnectionString { get; set; }
        public static string Haslo { get; set; }

        /// <summary>
        /// Staging directory next to the live one, for example site becomes site.nowa.
        /// </summary>
        private static string Nowa { get { return Klient.Katalog + ".nowa"; } }

        public static void WykonajPrzygotowanieDoAktualizacji(string[] args)
        {
            KopiujKatalog(Klient.Pakiet, Nowa);
        }

        public static void PrzygotowanieProcessDokoncz()
        {
            KopiujKatalog(Klient.Katalog, Klient.Katalog + ".kopia");
        }

        public static void SymulacjaProcess()
        {
            // The current site is copied first and the new package is layered over it, so new
            // files replace old ones with the same name.
            KopiujKatalog(Klient.Katalog, Klient.Katalog + ".symulacja");
            KopiujKatalog(Nowa, Klient.Katalog + ".symulacja");
            WykonajSkrypty(false);
        }

        public static void SymulacjaProcessDokoncz()
        {
            Kasuj(Klient.Katalog + ".symulacja");
        }

        public static void WykonajAktualizacje()
        {
            // Scripts commit before any files are copied, so a failing script throws before
            // Katalog is overwritten.
            WykonajSkrypty(true);
            KopiujKatalog(Nowa, Klient.Katalog);
        }

        public static void DokonczProcess()
        {
            Kasuj(Nowa);
            Kasuj(Klient.Katalog + ".kopia");
        }

        public static void WykonajAktualizacjeAktualizatora()
        {
            KopiujKatalog(Klient.PakietAktualizatora, AppDomain.CurrentDomain.BaseDirectory);
        }

        public static void KasujLogi()
        {
            // Deletes the file behind every file appender in the log4net repository.
            foreach (FileAppender appender in LogManager.GetRepository().GetAppenders().OfType<FileAppender>())
            {
                File.Delete(appender.File);
                logger.Info("Usunieto " + appender.File);
            }
        }

        private static void WykonajSkrypty(bool zatwierdz)
        {
            // The password is appended to the connection string, so ConnectionString itself holds
            // no password.
            var polaczenie = new NpgsqlConnection(ConnectionString + ";Password=" + Haslo);
            polaczenie.Open();
            var transakcja = polaczenie.BeginTransaction();
            // Scripts run in one transaction, ordered by culture-sensitive string comparison of
            // full paths, so 10_a.sql runs before 2_b.sql.
            foreach (string skrypt in Directory.GetFiles(Nowa, "*.sql").OrderBy(s => s))
                new NpgsqlCommand(File.ReadAllText(skrypt), polaczenie, transakcja).ExecuteNonQuery();
            // With zatwierdz false, every script runs but all of its changes are rolled back.
            if (zatwierdz) transakcja.Commit(); else transakcja.Rollback();
            polaczenie.Close();
            logger.Info((zatwierdz ? "Zatwierdzono " : "Wycofano ") + Nowa + "/*.sql");
        }

        private static void Kasuj(string katalog)
        {
            Directory.Delete(katalog, true);
            logger.Info("Usunieto " + katalog);
        }

        /// <summary>
        /// Copies recursively and overwrites files that already exist. Files in cel that have no
        /// match in zrodlo are kept, and CreateDirectory does nothing when cel already exists.
        /// </summary>
        private static void KopiujKatalog(string zrodlo, string cel)
        {
            Directory.CreateDirectory(cel);
            foreach (string plik in Directory.GetFiles(zrodlo))
                File.Copy(plik, Path.Combine(cel, Path.GetFileName(plik)), true);
            foreach (string katalog in Directory.GetDirectories(zrodlo))
                KopiujKatalog(katalog, Path.Combine(cel, Path.GetFileName(katalog)));
            logger.Info("Skopiowano " + zrodlo + " do " + cel);
        }
    }
}
