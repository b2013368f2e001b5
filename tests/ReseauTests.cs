// Le jeu en ligne (UDP, « BRC1 ») entre deux joueurs par le serveur stand-in (stubs/Serveur), et sans serveur.
using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Xunit;

public class ReseauTests
{
	// Deux parties « en_ligne » se connectent à 127.0.0.1:27950 (port par défaut) : Perceval (rôle 1) reste au point de
	// départ de Camelot (554, 177), Lancelot (rôle 2) se place en (0.5, 3) ; chacun voit l'autre là où il est.
	[Fact]
	public async Task banc_en_ligne_deux_joueurs_se_voient_par_le_serveur()
	{
		var pi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, UseShellExecute = false };
		pi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Serveur.dll"));
		using Process serveur = Process.Start(pi);
		Partie p1, p2;
		try
		{
			// On attend que le serveur écoute.
			Assert.Contains("à l'écoute sur 127.0.0.1:27950", serveur.StandardOutput.ReadLine());
			// The server's output is drained in the background so that a full redirected pipe
			// cannot block it mid-test.
			_ = serveur.StandardOutput.ReadToEndAsync();
			// Both clients must run at the same time to see each other.
			Task<Partie> t1 = Task.Run(() => Partie.banc("en_ligne", "ROLE=1", "FIN=400"));
			Task<Partie> t2 = Task.Run(() => Partie.banc("en_ligne", "ROLE=2", "FIN=400"));
			p1 = await t1; p2 = await t2;
		}
		finally { serveur.Kill(true); }
		serveur.WaitForExit();
		// Each client reports the other's position: role 1 sees role 2 at (0.5, 3), and role 2
		// sees role 1 at the Camelot start.
		Assert.Contains("· 2 joueurs · autre vu 1 à 0.5 3.0", p1.erreurs);
		Assert.Contains("· 2 joueurs · autre vu 1 à 554.0 177.0", p2.erreurs);
		Assert.Contains("En ligne sur 127.0.0.1", p1.erreurs);
		foreach (Partie p in new[] { p1, p2 })
		{
			Assert.Contains("Connexion au serveur 127.0.0.1.", p.fichier("banc.txt"));
			Assert.Matches(@"Connecté au serveur \(joueur \d\)\.", p.fichier("banc.txt"));
			Assert.Contains("Déconnecté du serveur.", p.fichier("banc.txt"));
		}
	}

	// Sans serveur, le client le dit au bout de 6 s (180 images du banc) et ne voit personne.
	[Fact]
	public void banc_en_ligne_sans_serveur_ne_repond_pas()
	{
		Partie p = Partie.banc("en_ligne", "ROLE=1", "FIN=200");
		// 6 s at 30 frames per second is 180 frames; by frame 200 the timeout must already be
		// reported.
		Assert.Contains("joueur 1 image 200 : Le serveur 127.0.0.1 ne répond pas. · 0 joueurs · autre vu 0", p.erreurs);
		Assert.DoesNotContain("Connecté au serveur", p.fichier("banc.txt"));
	}
}
