// Le jeu démarre par le joueur, construit le monde, entre en jeu et se quitte en sauvegardant.
using System.IO;
using Xunit;

public class DemarrageTests
{
	[Fact]
	public void essai_jeu_puis_quitter_ecrit_la_sauvegarde_et_les_options()
	{
		Partie p = Partie.essai("demarrage", "jeu\nquitter 5\n");
		Assert.Equal(0, p.code);
		Assert.Contains("Monde prêt :", p.sortie);
		Assert.Contains("Partie sauvegardée (niveau 1).", p.sortie);
		Assert.DoesNotContain("Exception", p.erreurs);
		// Essai runs write the game's files under the Partie subfolder, so the path carries that
		// prefix; banc runs write to the folder root.
		string perso = p.fichier("Partie/broceliande-perso-1.txt");
		Assert.StartsWith("# Brocéliande - sauvegarde", perso);
		Assert.Equal(1, Partie.valeur(perso, "niveau"));
		Assert.Contains("nom Testeur", perso);
		Assert.True(File.Exists(Path.Combine(p.dossier, "Partie", "broceliande-options.txt")));
	}
}
