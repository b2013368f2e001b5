// Menu Pause, Options et leur fichier, sauvegarde et
// chargement (copie de secours, position ramenée), sortie du jeu.
using System.IO;
using Xunit;

public class SauvegardeTests
{

	[Fact]
	public void menu_pause_echap_reprendre_et_changer_de_personnage()
	{
		// Échap à 10 (ouvre) et 30 (ferme) ; Échap à 50 puis « Reprendre » à 60 ; Échap à 70 puis « Changer de personnage » à 80.
		Partie p = Partie.banc("menu", "FIN=84", "CAPTURES=999");
		Assert.Equal(0, p.code);
		// Each check is two frames after its key press, so the menu state has had time to change.
		Assert.Contains("image 12 : menu 1,", p.erreurs);
		Assert.Contains("image 32 : menu 0,", p.erreurs);
		Assert.Contains("image 62 : menu 0,", p.erreurs);
		Assert.Contains("image 82 : menu 0, souris capturée 0, quitter 0", p.erreurs);
		// « Changer de personnage » sauve, puis la sortie : la première écriture devient la copie de secours.
		Assert.Equal(2, Partie.compte(p.fichier("banc.txt"), "Partie sauvegardée (niveau 1)."));
		Assert.Contains("nom Testeur", p.fichier("broceliande-perso-1-secours.txt"));
	}

	[Fact]
	public void options_touche_changee_fichier_ecrit_a_la_fermeture_et_sauvegarde_abimee()
	{
		// Pause → Options (20), clic sur « Avancer » (28), R (31), Échap ferme (36) ; à 40 deux sauvegardes
		// (la seconde après 500 points d'expérience), à 41 le principal est abîmé puis relu.
		Partie p = Partie.banc("options", "FIN=42", "CAPTURES=999");
		Assert.Equal(0, p.code);
		// Key code 19 is R; the binding changes in memory straight away.
		Assert.Contains("options 1, avancer = 19 (R = 19)", p.erreurs);
		Assert.Contains("options 0, menu 1, fichier : t_avancer = R", p.erreurs);
		// La copie de secours (niveau 1, la première écriture) remplace le principal abîmé.
		Assert.Matches(@"sauvegarde abîmée relue : \d+ octets, niveau 1\n", p.erreurs);
		Assert.Contains("Sauvegarde broceliande-perso-1.txt abîmée : copie de secours utilisée.", p.fichier("banc.txt"));
		// 500 → 125 points : niveau 2 (65 requis) avec 60. À la sortie, le principal abîmé ne va pas en secours.
		string s = p.fichier("broceliande-perso-1.txt"), secours = p.fichier("broceliande-perso-1-secours.txt");
		Assert.Equal(2, Partie.valeur(s, "niveau"));
		Assert.Equal(60, Partie.valeur(s, "experience"));
		// The backup still holds the first write at level 1, because the damaged main file is
		// never promoted to backup.
		Assert.Equal(1, Partie.valeur(secours, "niveau"));
		Assert.Equal(19, Partie.valeur(p.fichier("broceliande-options.txt"), "t_avancer"));
	}

	[Fact]
	public void options_relues_au_demarrage_et_changees_a_l_ecran()
	{
		// Relues : R pour avancer, sensibilité hors bornes, saut invalide, qualité basse, effets à 25 %.
		const string options = "volume_effets 250\r\nsensibilite 9000\r\nqualite 0\r\nt_avancer 19\r\nt_sauter 300\r\n";
		Partie p = Partie.essai("options",
			"jeu\n" +
			"touche 19 0.2 1.2\n" +                    // R tenue : avance
			"film 1.4 1.7 pause\ntouche 1 1.5 1.5333\n" + // Échap, une seule image (dt = 1/30 dans le film)
			"clic 1095 607 1.9\n" +                    // Options
			"clic 436 298 2.1\n" +                     // Musique : tout à gauche
			"clic 656 513 2.3\n" +                     // Axe vertical inversé
			"clic 656 609 2.5\n" +                     // Plein écran
			"clic 857 727 2.7\n" +                     // Qualité >
			"clic 960 889 2.9\n" +                     // Fermer
			"quitter 3.2\n", d => Partie.poser(d, "broceliande-options.txt", options));
		Assert.Equal(0, p.code);
		string o = p.fichier("Partie/broceliande-options.txt");
		// Clicking the far left of the music slider gives exactly 0.
		Assert.Equal(0, Partie.valeur(o, "volume_musique"));
		Assert.Equal(250, Partie.valeur(o, "volume_effets"));
		// 9000 is brought back to the upper bound of 2500.
		Assert.Equal(2500, Partie.valeur(o, "sensibilite"));
		Assert.Equal(1, Partie.valeur(o, "inverser_y"));
		Assert.Equal(1, Partie.valeur(o, "plein_ecran"));
		Assert.Equal(1, Partie.valeur(o, "qualite"));     // basse (relue) puis > : moyenne
		// resolution was absent from the file, so the default 2 is written.
		Assert.Equal(2, Partie.valeur(o, "resolution"));
		Assert.Equal(19, Partie.valeur(o, "t_avancer"));
		// The invalid jump key falls back to its default, 57.
		Assert.Equal(57, Partie.valeur(o, "t_sauter"));
		// t_reculer was absent from the file, so its default, 31, is written.
		Assert.Equal(31, Partie.valeur(o, "t_reculer"));
		// R a fait avancer le personnage (≈ 1 s de course) loin du point de départ (554, 177).
		string s = p.fichier("Partie/broceliande-perso-1.txt");
		// Positions are saved in hundredths: pos_x 55400 is x = 554.
		float dx = Partie.valeur(s, "pos_x") / 100f - 554f, dz = Partie.valeur(s, "pos_z") / 100f - 177f;
		// About 1 s of running with R held gives 3 to 7 units; this proves the rebound key was
		// read at startup.
		Assert.InRange(System.MathF.Sqrt(dx * dx + dz * dz), 3f, 7f);
	}

	[Fact]
	public void quitter_depuis_le_menu_sauve_la_partie()
	{
		// À 8 : 450 points d'expérience, quête de Sire Keu en cours (4 abattus) ; Échap à 20, « Quitter le jeu » à 30.
		Partie p = Partie.banc("sauve", "FIN=101", "CAPTURES=100");
		Assert.Equal(0, p.code);
		// With CAPTURES=100 a capture is logged at frame 100; its absence shows the game exited
		// earlier.
		Assert.DoesNotContain("capture 100", p.erreurs);       // sorti à l'image 30
		Assert.Contains("Partie sauvegardée (niveau 2).", p.fichier("banc.txt"));
		string s = p.fichier("broceliande-perso-1.txt");
		Assert.Equal(2, Partie.valeur(s, "niveau"));            // 450 → 113 points : 65 pour le niveau 2, reste 48
		Assert.Equal(48, Partie.valeur(s, "experience"));
		Assert.Equal(0, Partie.valeur(s, "quete_numero"));
		Assert.Equal(1, Partie.valeur(s, "quete_etat"));
		Assert.Equal(4, Partie.valeur(s, "quete_abattus"));
		Assert.NotNull(p.fichier("broceliande-options.txt"));
	}

	[Fact]
	public void reprise_relit_la_sauvegarde_et_la_reecrit()
	{
		string seme = PersonnageTests.perso("Yvain", 0, 5, "experience 80", "fleches_tirees 42", "ennemis_abattus 13",
			"quete_numero 1", "quete_etat 2", "quete_abattus 10", "dame_numero 1", "dame_etat 1", "dodinel_numero 0",
			"dodinel_etat 1", "dodinel_compte 5", "bourse 77", "porte_0 19", "porte_3 19", "sac_1 26", "sacq_1 50",
			"pos_x 120000", "pos_z -5000", "cap 2000");
		Partie p = Partie.banc("reprise", d => Partie.poser(d, "broceliande-perso-1.txt", seme), "FIN=9", "CAPTURES=999");
		Assert.Equal(0, p.code);
		Assert.Contains("repris : niveau 5 xp 80 tirs 42", p.erreurs);
		Assert.Contains("repris : Viviane quête 1 état 1 ; dodinel_numero 0  dodinel_etat 1  dodinel_compte 5 ", p.erreurs);
		string s = p.fichier("broceliande-perso-1.txt");
		Assert.Equal(5, Partie.valeur(s, "niveau"));
		Assert.Equal(80, Partie.valeur(s, "experience"));
		Assert.Equal(13, Partie.valeur(s, "ennemis_abattus"));
		Assert.Equal(1, Partie.valeur(s, "quete_numero"));
		Assert.Equal(2, Partie.valeur(s, "quete_etat"));
		Assert.Equal(10, Partie.valeur(s, "quete_abattus"));
		Assert.Equal(5, Partie.valeur(s, "dodinel_compte"));
		Assert.Equal(77, Partie.valeur(s, "bourse"));
		Assert.Contains("nom Yvain\r\n", s);
		// Un torse (19) n'entre pas à la tête ; une pile de potions (26) ne dépasse pas 20.
		Assert.Equal(0, Partie.valeur(s, "porte_0"));
		Assert.Equal(19, Partie.valeur(s, "porte_3"));
		Assert.Equal(26, Partie.valeur(s, "sac_1"));
		// 50 potions are cut to a stack of 20; the rest are not kept.
		Assert.Equal(20, Partie.valeur(s, "sacq_1"));
		// Sauvé au-delà de x = 950 (l'espace des donjons) : repris au point de départ de Camelot.
		Assert.Equal(55400, Partie.valeur(s, "pos_x"));
		Assert.Equal(17700, Partie.valeur(s, "pos_z"));
		// Le fichier semé, valable, est passé en copie de secours.
		Assert.Equal(seme, p.fichier("broceliande-perso-1-secours.txt"));
	}

	[Fact]
	public void position_sauvee_relue_et_point_de_depart_si_mort()
	{
		// À 4 : sauvé en (-300, 40) cap 1,2, ramené au départ, rechargé ; puis tué, et la partie se quitte mort (image 20).
		Partie p = Partie.banc("position", "FIN=20", "CAPTURES=999");
		Assert.Equal(0, p.code);
		Assert.Contains("départ : 554.0 177.0 (cap 1.57) ; personnage en 554.0 177.0 ; perso 0", p.erreurs);
		Assert.Contains("après rechargement : -300.0 40.0 (cap 1.20)", p.erreurs);
		string secours = p.fichier("broceliande-perso-1-secours.txt"), s = p.fichier("broceliande-perso-1.txt");
		Assert.Equal(-30000, Partie.valeur(secours, "pos_x"));
		Assert.Equal(4000, Partie.valeur(secours, "pos_z"));
		Assert.Equal(1200, Partie.valeur(secours, "cap"));
		// Mort : sauvé au point de départ, cap π/2.
		Assert.Equal(55400, Partie.valeur(s, "pos_x"));
		Assert.Equal(17700, Partie.valeur(s, "pos_z"));
		// Heading is saved in thousandths: 1570 is 1.57 rad.
		Assert.Equal(1570, Partie.valeur(s, "cap"));
	}

	[Fact]
	public void sauvegarde_impossible_a_ecrire_est_signalee()
	{
		// Le fichier du personnage est un dossier : l'écriture échoue, les options s'écrivent quand même.
		Partie p = Partie.essai("ecriture", "jeu\nquitter 0.3\n", d => Directory.CreateDirectory(Path.Combine(d, "broceliande-perso-1.txt")));
		Assert.Equal(0, p.code);
		Assert.Contains("Impossible d'écrire la sauvegarde broceliande-perso-1.txt.", p.sortie);
		Assert.DoesNotContain("Partie sauvegardée", p.sortie);
		Assert.NotNull(p.fichier("Partie/broceliande-options.txt"));
	}
}
