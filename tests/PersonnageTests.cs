// La liste des personnages (choisir, jouer, supprimer, quitter), la création, l'ancienne sauvegarde
// reprise, et le déplacement (courir, marcher, sauter, buter sur les clôtures et les murs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class PersonnageTests
{
	// Une sauvegarde de ce nom, de cette classe et de ce niveau.
	internal static string perso(string nom, int classe, int niveau, params string[] lignes) =>
		Partie.sauvegarde(new[] { "nom " + nom, "classe " + classe, "niveau " + niveau }.Concat(lignes).ToArray());

	static float reel(string s) => float.Parse(s, CultureInfo.InvariantCulture);

	[Fact]
	public void liste_relit_les_fiches_choisit_et_entre_sans_ecrire()
	{
		// Perceval : principal abîmé, copie de secours valable ; Gauvain : sauvé hors du monde (z = 500).
		string perceval = perso("Perceval", 0, 3), abime = "# Brocéliande - sauvegarde\r\nniv";
		Partie p = Partie.banc("liste", d =>
		{
			Partie.poser(d, "broceliande-perso-1.txt", abime);
			Partie.poser(d, "broceliande-perso-1-secours.txt", perceval);
			// Positions are stored in hundredths, so 50000 is z = 500 m, outside the world.
			Partie.poser(d, "broceliande-perso-2.txt", perso("Gauvain", 1, 7, "pos_z 50000"));
		}, "FIN=17");
		Assert.Equal(0, p.code);
		Assert.Contains("liste : ouverte 1, 2 personnages, joué 0 (Perceval, Archer niv. 3)", p.erreurs);
		// Guerrier niveau 7 : (100 + 15 × 6) × 1,3 = 247 PV.
		Match m = Regex.Match(p.erreurs, @"choisi : Gauvain, Guerrier niv\. 7, (\d+) PV");
		Assert.True(m.Success, p.erreurs);
		// 247 is (100 + 90) × 1.3; the lower bound allows for rounding.
		Assert.InRange(int.Parse(m.Groups[1].Value), 246, 247);
		Assert.Contains("en jeu : liste 0", p.erreurs);
		string journal = p.fichier("banc.txt");
		Assert.Contains("Sauvegarde broceliande-perso-1.txt abîmée : copie de secours utilisée.", journal);
		// Perceval is loaded when the list opens and Gauvain when chosen, in that order.
		Assert.True(journal.IndexOf("Sauvegarde chargée : niveau 3.") < journal.IndexOf("Sauvegarde chargée : niveau 7."), journal);
		// Entrer n'écrit rien ; seule la sortie écrit, et le seul personnage joué.
		Assert.Equal(1, Partie.compte(journal, "Partie sauvegardée"));
		Assert.Contains("Partie sauvegardée (niveau 7).", journal);
		// Neither the damaged file nor its backup is rewritten, because only the played character
		// is saved.
		Assert.Equal(abime, p.fichier("broceliande-perso-1.txt"));
		Assert.Equal(perceval, p.fichier("broceliande-perso-1-secours.txt"));
		// La position relue est ramenée dans le monde (bande ouest : z ≤ 410 − marge).
		string gauvain = p.fichier("broceliande-perso-2.txt");
		Assert.Equal(7, Partie.valeur(gauvain, "niveau"));
		// 40700 to 40900 hundredths is z = 407 to 409 m, just inside the western band.
		Assert.InRange(Partie.valeur(gauvain, "pos_z"), 40700, 40900);
	}

	[Fact]
	public void supprimer_vide_les_fichiers_puis_quitter_depuis_la_liste()
	{
		Partie p = Partie.essai("supprimer",
			"clic 305 272 0.3\n" +        // la 2e fiche : Gauvain
			"clic 196 893 0.6\n" +        // Supprimer
			"clic 196 893 0.9\n" +        // Oui, supprimer
			"clic 413 893 1.2\n" +        // Quitter le jeu
			"capture 2.5 encore\nquitter 3\n", d =>
			{
				Partie.poser(d, "broceliande-perso-1.txt", perso("Perceval", 0, 3));
				Partie.poser(d, "broceliande-perso-2.txt", perso("Gauvain", 1, 7));
				Partie.poser(d, "broceliande-perso-2-secours.txt", perso("Gauvain", 1, 6));
			});
		Assert.Equal(0, p.code);
		Assert.Contains("Sauvegarde chargée : niveau 7.", p.sortie);
		Assert.Contains("Personnage supprimé : Gauvain.", p.sortie);
		// Deleting a character empties its files rather than removing them, so fichier returns ""
		// and not null.
		Assert.Equal("", p.fichier("Partie/broceliande-perso-2.txt"));
		Assert.Equal("", p.fichier("Partie/broceliande-perso-2-secours.txt"));
		// La liste revient sur Perceval ; « Quitter le jeu » sort aussitôt, en sauvant celui-ci.
		Assert.Equal(2, Partie.compte(p.sortie, "Sauvegarde chargée : niveau 3."));
		Assert.Contains("Partie sauvegardée (niveau 3).", p.sortie);
		// Had the game still been running at 2.5 s, the capture would have written encore.png.
		Assert.False(File.Exists(Path.Combine(p.dossier, "encore.png")), "le jeu tournait encore à 2,5 s");
		Assert.Contains("nom Perceval", p.fichier("Partie/broceliande-perso-1.txt"));
		Assert.True(File.Exists(Path.Combine(p.dossier, "Partie", "broceliande-options.txt")));
	}

	static readonly string[] NOMS_F = { "Énide", "Lunete", "Laudine", "Blanchefleur", "Iseult", "Brangien",
		"Lyonors", "Elaine", "Soredamor", "Florée", "Clarine", "Ysolde" };

	[Fact]
	public void creation_a_l_ecran_ecrit_le_personnage_dans_la_premiere_place_libre()
	{
		string perceval = perso("Perceval", 0, 3);
		Partie p = Partie.essai("creation",
			"clic 305 835 0.3\n" +        // Créer un nouveau personnage
			"clic 305 517 0.5\n" +        // la carte du guerrier
			"clic 413 901 0.7\n" +        // Suivant
			"clic 497 309 0.9\n" +        // Sexe »  : femme
			"clic 337 363 1.1\n" +        // Peau : 3e pastille
			"clic 299 435 1.3\n" +        // Yeux : 2e
			"clic 413 507 1.5\n" +        // Cheveux : 5e
			"clic 497 579 1.7\n" +        // Coiffure »
			"clic 496 254 1.9\n" +        // « ? » : un nom de femme
			"clic 413 901 2.1\n" +        // Commencer
			"quitter 2.5\n", d => Partie.poser(d, "broceliande-perso-1.txt", perceval));
		Assert.Equal(0, p.code);
		string s = p.fichier("Partie/broceliande-perso-2.txt");
		Assert.NotNull(s);
		// Appearance indices are zero-based: the 3rd skin swatch is 2, the 2nd eye colour is 1 and
		// the 5th hair colour is 4.
		Assert.Equal(1, Partie.valeur(s, "classe"));
		Assert.Equal(1, Partie.valeur(s, "niveau"));
		Assert.Equal(1, Partie.valeur(s, "apparence_femme"));
		Assert.Equal(2, Partie.valeur(s, "apparence_peau"));
		Assert.Equal(1, Partie.valeur(s, "apparence_yeux"));
		Assert.Equal(4, Partie.valeur(s, "apparence_cheveux"));
		Assert.Equal(1, Partie.valeur(s, "apparence_coiffure"));
		// The name follows « nom » and a space; Trim drops the \r.
		string nom = s.Split('\n').First(l => l.StartsWith("nom ")).Substring(4).Trim();
		Assert.Contains(nom, NOMS_F);
		// Le départ : la pierre de rappel dans le sac, la barre par défaut.
		Assert.Equal(168, Partie.valeur(s, "sac_0"));
		// These are the six default bar slots, 0 to 5.
		Assert.Equal(new[] { 0, 1, 2, 126, 127, 268 }, Enumerable.Range(0, 6).Select(k => Partie.valeur(s, "barre_" + k)));
		// Écrit à la création, puis à la sortie (la première écriture passe en copie de secours).
		Assert.Equal(2, Partie.compte(p.sortie, "Partie sauvegardée (niveau 1)."));
		Assert.Contains("nom " + nom, p.fichier("Partie/broceliande-perso-2-secours.txt"));
		Assert.Equal(perceval, p.fichier("Partie/broceliande-perso-1.txt"));
	}

	[Fact]
	public void nouveau_nom_tape_avec_retour_arriere_et_entree()
	{
		Partie p = Partie.banc("nouveau", d => Partie.poser(d, "broceliande-perso-1.txt", perso("Perceval", 0, 3)), "FIN=25");
		Assert.Equal(0, p.code);
		Assert.Contains("création : ouverte 1, joué -1", p.erreurs);
		// « Lancelot » tapé, Retour arrière, puis « t ».
		Assert.Contains("nom tapé : « Lancelot »", p.erreurs);
		Assert.Contains("créé : Lancelot (Guerrier) à l'emplacement 1, fichier 62 octets, création 0", p.erreurs);
		string s = p.fichier("broceliande-perso-2.txt");
		Assert.Contains("nom Lancelot\r\n", s);
		Assert.Equal(1, Partie.valeur(s, "classe"));
		Assert.Contains("nom Perceval", p.fichier("broceliande-perso-1.txt"));
	}

	[Fact]
	public void ancienne_sauvegarde_reprise_comme_premier_personnage()
	{
		// L'ancien format : ni classe, ni nom, ni inventaire, quêtes de la Dame d'avant « quetes_v 2 ».
		const string ancien = "# Archer de Brocéliande\r\nniveau 4\r\nexperience 50\r\nfleches_tirees 9\r\ndame_numero 4\r\ndame_etat 1\r\npos_x 2000\r\npos_z 3000\r\ncap 0\r\n";
		Partie p = Partie.essai("ancienne", "jeu\nquitter 0.5\n", d => Partie.poser(d, "broceliande-sauvegarde.txt", ancien));
		Assert.Equal(0, p.code);
		Assert.Contains("Ancienne sauvegarde reprise comme premier personnage.", p.sortie);
		Assert.Contains("Sauvegarde chargée : niveau 4.", p.sortie);
		// The old file is read but left untouched.
		Assert.Equal(ancien, p.fichier("Partie/broceliande-sauvegarde.txt"));
		string s = p.fichier("Partie/broceliande-perso-1.txt");
		Assert.Equal(4, Partie.valeur(s, "niveau"));
		Assert.Equal(50, Partie.valeur(s, "experience"));
		Assert.Equal(9, Partie.valeur(s, "fleches_tirees"));
		Assert.Equal(0, Partie.valeur(s, "classe"));
		// The old format has no name, so the character is named « Archer ».
		Assert.Contains("nom Archer\r\n", s);
		Assert.Equal(168, Partie.valeur(s, "sac_0"));      // sans ligne « inventaire » : l'inventaire de départ
		Assert.Equal(2, Partie.valeur(s, "dame_numero"));  // ancienne quête 4 → 2, état gardé
		Assert.Equal(1, Partie.valeur(s, "dame_etat"));
		Assert.Equal(2000, Partie.valeur(s, "pos_x"));
		Assert.Equal(3000, Partie.valeur(s, "pos_z"));
	}

	[Fact]
	public void courir_marcher_et_sauter()
	{
		// Cap 0 (vers +z) depuis (-30, -60) : avancer des images 10 à 124, Maj (marcher) dès 60, sauts à 110 et 150.
		Partie p = Partie.banc("demarche", "FIN=155", "PHASES=1", "CAPTURES=999");
		Assert.Equal(0, p.code);
		var v = new Dictionary<int, (float v, int sol)>();
		// v is keyed by image number; if an image is printed twice, the later line wins.
		foreach (Match m in Regex.Matches(p.erreurs, @"image (\d+) : v ([\d.]+) φ \S+ sol (\d)"))
			v[int.Parse(m.Groups[1].Value)] = (reel(m.Groups[2].Value), int.Parse(m.Groups[3].Value));
		// Speeds are compared to two decimal places.
		Assert.Equal(6.5f, v[55].v, 2);        // course
		Assert.Equal(1.7f, v[100].v, 2);       // marche, Maj tenue
		Assert.Equal(0f, v[140].v, 2);         // arrêt
		Assert.Equal(1, v[110].sol);
		Assert.True(Enumerable.Range(111, 10).All(i => v[i].sol == 0), "en l'air après le saut");
		Assert.Equal(1, v[145].sol);           // retombé
		Assert.Equal(0, v[151].sol);           // le saut à l'arrêt
		string s = p.fichier("broceliande-perso-1.txt");
		// ±5 hundredths around −3000 means heading 0 kept x fixed at −30 m.
		Assert.InRange(Partie.valeur(s, "pos_x"), -3005, -2995);
		// Au plus 50 images à 6,5 m/s et 65 à 1,7 m/s : 14,5 m.
		Assert.InRange(Partie.valeur(s, "pos_z") + 6000, 1200, 1451);
	}

	[Fact]
	public void la_cloture_du_champ_arrete_le_personnage()
	{
		// Quatre élans de 47 images vers le champ clos (x 258..310, z -42..22) : poteaux de 0,40 m + corps de 0,35 m.
		Partie p = Partie.banc("barriere", "FIN=206", "CAPTURES=999");
		Assert.Equal(0, p.code);
		var a = Regex.Matches(p.erreurs, @"barrière \d : départ \S+ \S+ → arrivée (\S+) (\S+)")
			.Select(m => (x: reel(m.Groups[1].Value), z: reel(m.Groups[2].Value))).ToArray();
		Assert.Equal(4, a.Length);
		// Each run stops 0.40 + 0.35 = 0.75 m outside the side it hits: z −42.75, x 310.75, x
		// 257.25 and z 22.75.
		Assert.InRange(a[0].z, -42.9f, -42.6f); Assert.InRange(a[0].x, 279.5f, 280.5f);
		Assert.InRange(a[1].x, 310.6f, 310.9f); Assert.InRange(a[1].z, -30.5f, -29.5f);
		Assert.InRange(a[2].x, 257.1f, 257.4f); Assert.InRange(a[2].z, -0.5f, 0.5f);
		Assert.InRange(a[3].z, 22.6f, 22.9f); Assert.InRange(a[3].x, 289.5f, 290.5f);
	}

	[Fact]
	public void murs_et_portes_de_camelot()
	{
		Partie p = Partie.banc("camelot", "FIN=4", "CAPTURES=999");
		Assert.Equal(0, p.code);
		var arret = Regex.Matches(p.erreurs, @"camelot, (.+?) : arrêt en u (\S+) w (\S+)")
			.ToDictionary(m => m.Groups[1].Value, m => (u: reel(m.Groups[2].Value), w: reel(m.Groups[3].Value)));
		// La grande porte (u = -120, |w| < 9,6) et les rues laissent passer.
		Assert.InRange(arret["grande porte → place"].u, -60.2f, -59.8f);
		Assert.InRange(arret["rue des Artisans"].u, -110.2f, -109.8f);
		// La courtine (u = -120, 3,2 m d'épaisseur) arrête dehors ; le mur de l'atelier aussi, loin du but.
		Assert.True(arret["courtine est"].u < -121f, p.erreurs);
		Assert.True(arret["atelier → (mur)"].w < -30f, p.erreurs);
		// Jamais au-delà de la courtine nord (w = 120).
		Assert.True(arret["courtine nord"].w < 118f, p.erreurs);
	}
}
