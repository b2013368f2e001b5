// Lance le jeu par le joueur (stubs/Joueur), comme un lecteur Unity, dans un dossier à part,
// et rend ce qu'il a imprimé et écrit.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;

public sealed class Partie
{
	public int code;
	public string sortie, erreurs, dossier;

	// Le fichier écrit par le jeu dans son dossier, ou null.
	public string fichier(string nom)
	{
		string f = Path.Combine(dossier, nom);
		return File.Exists(f) ? File.ReadAllText(f) : null;
	}
	// La valeur entière d'une clé d'une sauvegarde « cle valeur ».
	public static int valeur(string texte, string cle) =>
		int.Parse(texte.Split('\n').First(l => l.StartsWith(cle + " ")).Substring(cle.Length + 1).Trim());

	static string nouveau_dossier(string nom)
	{
		string d = Path.Combine(Path.GetTempPath(), "broceliande-tests", nom + "-" + Guid.NewGuid().ToString("N").Substring(0, 8));
		Directory.CreateDirectory(d);
		return d;
	}

	// Le banc d'essai : SCENARIO=nom et ses variables ; les fichiers du jeu vont dans le dossier du banc.
	public static Partie banc(string scenario, params string[] variables) =>
		lancer(nouveau_dossier(scenario), null, d => new[] { "-banc", d, "SCENARIO=" + scenario }.Concat(variables).ToArray());
	// Le même, avec des fichiers posés d'abord dans le dossier du banc (des sauvegardes…).
	public static Partie banc(string scenario, Action<string> preparer, params string[] variables) =>
		lancer(nouveau_dossier(scenario), preparer, d => new[] { "-banc", d, "SCENARIO=" + scenario }.Concat(variables).ToArray());

	// L'essai : un scenario.txt ; les fichiers du jeu vont dans DIR/Partie, que preparer peut remplir avant.
	public static Partie essai(string nom, string scenario, Action<string> preparer = null) =>
		lancer(nouveau_dossier(nom), d =>
		{
			File.WriteAllText(Path.Combine(d, "scenario.txt"), scenario);
			Directory.CreateDirectory(Path.Combine(d, "Partie"));
			preparer?.Invoke(Path.Combine(d, "Partie"));
		}, d => new[] { "-essai", d });

	static Partie lancer(string d, Action<string> preparer, Func<string, string[]> arguments)
	{
		preparer?.Invoke(d);
		var pi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		pi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Joueur.dll"));
		foreach (string a in arguments(d)) pi.ArgumentList.Add(a);
		using Process p = Process.Start(pi);
		var so = p.StandardOutput.ReadToEndAsync();
		var se = p.StandardError.ReadToEndAsync();
		if (!p.WaitForExit(600_000)) { p.Kill(true); throw new TimeoutException("le jeu ne s'est pas arrêté : " + d); }
		return new Partie { code = p.ExitCode, sortie = so.Result, erreurs = se.Result, dossier = d };
	}
}
