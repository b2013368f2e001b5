// Lance le jeu par le joueur (stubs/Joueur), comme un lecteur Unity, dans un dossier à part,
// et rend ce qu'il a imprimé et écrit.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

/// <summary>
/// One finished run: exit code, standard output, standard error, and the folder the game wrote
/// into.
/// </summary>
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

	// La première ligne du banc (sortie d'erreur) qui commence ainsi.
	public string ligne(string debut) => erreurs.Split('\n').First(l => l.StartsWith(debut));
	// Les nombres d'une ligne, dans l'ordre.
	public static double[] nombres(string l) =>
		Regex.Matches(l, @"-?\d+(\.\d+)?").Select(m => double.Parse(m.Value, CultureInfo.InvariantCulture)).ToArray();
	// Combien de fois le motif paraît dans le texte.
	public static int compte(string texte, string motif) => Regex.Matches(texte, Regex.Escape(motif)).Count;

	// Une sauvegarde valable (v. sauvegarde_ecrire) : Testeur, archer de niveau 1 au départ de Camelot, la pierre
	// de rappel en sac_0 ; les lignes « cle valeur » données remplacent ou s'ajoutent.
	public static string sauvegarde(params string[] lignes)
	{
		var l = new List<string> { "# Brocéliande - sauvegarde", "version 2", "niveau 1", "experience 0", "classe 0",
			"nom Testeur", "inventaire 1", "bourse 0", "quetes_v 2", "pos_x 55400", "pos_z 17700", "cap 1570" };
		for (int e = 0; e < 12; e++) l.Add("porte_" + e + " 0");
		for (int c = 0; c < 24; c++) { l.Add("sac_" + c + " " + (c == 0 ? 168 : 0)); l.Add("sacq_" + c + " " + (c == 0 ? 1 : 0)); }
		foreach (string a in lignes)
		{
			// Lines match on their first word plus a space. A match replaces the first line with
			// that key, otherwise the line is appended, so later arguments override earlier ones.
			int i = l.FindIndex(x => x.StartsWith(a.Split(' ')[0] + " "));
			if (i >= 0) l[i] = a; else l.Add(a);
		}
		// The save is written with CRLF endings, including a final one.
		return string.Join("\r\n", l) + "\r\n";
	}
	// Pose un fichier dans un dossier avant la partie.
	public static void poser(string dossier, string nom, string texte) => File.WriteAllText(Path.Combine(dossier, nom), texte);

	static string nouveau_dossier(string nom)
	{
		// Eight hex digits of a new Guid keep folders apart when the same scenario runs several
		// times.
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
		// The files must be in place before the game starts, since it reads them at launch.
		preparer?.Invoke(d);
		var pi = new ProcessStartInfo("dotnet") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		pi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Joueur.dll"));
		foreach (string a in arguments(d)) pi.ArgumentList.Add(a);
		using Process p = Process.Start(pi);
		// Both streams are drained asynchronously before waiting. Otherwise a full pipe on either
		// one could block the game and WaitForExit would run into the timeout.
		var so = p.StandardOutput.ReadToEndAsync();
		var se = p.StandardError.ReadToEndAsync();
		// 600 000 ms is ten minutes. Kill(true) ends the whole process tree.
		if (!p.WaitForExit(600_000)) { p.Kill(true); throw new TimeoutException("le jeu ne s'est pas arrêté : " + d); }
		return new Partie { code = p.ExitCode, sortie = so.Result, erreurs = se.Result, dossier = d };
	}
}
