// Les catacombes et le Sanctuaire (C_instance) — entrer, sortir, boss, butin,
// expérience, ligne « donjon N », murs ; le coup reçu ne repousse pas. L'épée dans le rocher n'est
// pas testé : sa seule trace est un message à l'écran (hud_annoncer), ni journal, ni fichier, ni mesure.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class DonjonsTests
{

	// La sortie des catacombes dans le monde : 6 m devant la bouche (48, 328), vers (−12, −56).
	static readonly double SORTIE_X = 48 - 12 / Math.Sqrt(12 * 12 + 56 * 56) * 6, SORTIE_Z = 328 - 56 / Math.Sqrt(12 * 12 + 56 * 56) * 6;

	[Fact]
	public void brehus_vaincu_donne_experience_butin_quete_et_le_passage_vers_la_surface()
	{
		// Personnage de niveau 5 dans la crypte, quête de Bréhus (Viviane, n° 2) en cours ; le boss (niveau 10) est abattu.
		Partie p = Partie.banc("boss", "TUER=1", "QUETE_VAL=1", "NIVEAU=5", "FIN=155");
		Assert.Equal(0, p.code);
		Assert.StartsWith("dans les catacombes : 1, position 48.0 6.0", p.ligne("dans les catacombes"));
		Assert.Contains("boss : état 6 (réveillé : 1)", p.erreurs);
		Assert.Contains("boss à 55 % : phase 1", p.erreurs);
		Assert.Contains("squelettes invoqués : 3", p.erreurs);
		Assert.Contains("boss à 25 % : phase 2", p.erreurs);
		// Butin : deux pièces de la parure, deux potions, 120 à 179 deniers.
		double[] v = Partie.nombres(p.ligne("boss vaincu :"));
		// nombres returns every number in line order, so these indices depend on the field order
		// of the « boss vaincu » line: v[0..1] are the two fixed counts, v[2] the deniers and v[3]
		// the experience.
		Assert.Equal(new double[] { 1, 4 }, v.Take(2));
		Assert.InRange(v[2], 120, 179);
		// 1500 points bruts × (1 + 0,1 × 5) au niveau 5 → 563 convertis : niveaux 6 et 7, reste 118.
		// (La mesure est prise après la montée : 1500 × (1 + 0,1 × 3).)
		Assert.Equal(1950, v[3]);
		Assert.Contains("quête de Viviane : index 2, état 2", p.erreurs);
		// La dalle ouverte : invite au passage, puis retour au monde devant la caverne.
		Assert.Contains("invite sortie : 1", p.erreurs);
		// The :0 format rounds to whole metres, so the expected prefix is « 47 322 ».
		Assert.StartsWith($"après le passage : dans les catacombes 0, position {SORTIE_X:0} {SORTIE_Z:0}", p.ligne("après le passage"));
		string s = p.fichier("broceliande-perso-1.txt");
		Assert.Equal(7, Partie.valeur(s, "niveau"));
		Assert.Equal(118, Partie.valeur(s, "experience"));
		Assert.Equal(2, Partie.valeur(s, "dame_etat"));
		// The save holds hundredths and the cast truncates: 46.74 m gives 4674 and 322.13 m gives
		// 32213.
		Assert.Equal((int)(SORTIE_X * 100), Partie.valeur(s, "pos_x"));
		Assert.Equal((int)(SORTIE_Z * 100), Partie.valeur(s, "pos_z"));
	}

	[Fact]
	public void sanctuaire_escalier_accolon_et_sortie_sur_l_ile()
	{
		// Niveau 30 devant l'escalier (0, −1928,8) : l'invite, E descend directement (niveau conseillé 27).
		Partie p = Partie.banc("sanctuaire", "FIN=75");
		Assert.Equal(0, p.code);
		Assert.Contains("sanctuaire : invite devant l'escalier 1", p.erreurs);
		Assert.Contains("sanctuaire : dans l'instance 1 (n° 1), 23 créatures, lieu « L'escalier du Sanctuaire »", p.erreurs);
		Assert.Contains("sanctuaire : Accolon niv. 30, 14000 PV", p.erreurs);
		Assert.Contains("sanctuaire : Accolon état 6 (réveillé 1), lieu « Le chœur d'Accolon »", p.erreurs);
		Assert.Contains("sanctuaire : phase 2, noyés appelés 3", p.erreurs);
		// Le fourreau, deux pièces de parure, deux potions majeures, 400 à 549 deniers.
		string b = p.ligne("sanctuaire : Accolon vaincu");
		Assert.StartsWith("sanctuaire : Accolon vaincu 1, butin : Fourreau d'Excalibur ;", b);
		Assert.Equal(2, Regex.Matches(b, "Potion de soin majeure").Count);
		Assert.InRange(Partie.nombres(b).Last(), 400, 549);
		Assert.Contains("sanctuaire : invite du passage 1", p.erreurs);
		Assert.StartsWith("sanctuaire : sorti 1, position 0 -1923", p.ligne("sanctuaire : sorti"));
	}

	[Fact]
	public void caverne_sous_le_niveau_conseille_demande_confirmation_avant_de_descendre()
	{
		// Niveau 8 : à 9 m pas d'invite ; à la bouche, l'invite ; E ouvre la question au lieu de descendre.
		Partie p = Partie.banc("caverne", "ENTRER=1", "FIN=63");
		Assert.Equal(0, p.code);
		Assert.StartsWith("invite caverne : 0", p.ligne("invite caverne"));
		// The first number on that line is the distance to the mouth, which must be under 4.5 m
		// for the prompt to appear.
		Assert.True(Partie.nombres(p.ligne("devant la bouche"))[0] < 4.5, p.ligne("devant la bouche"));
		Assert.EndsWith("invite 1", p.ligne("devant la bouche").Trim());
		Assert.StartsWith("après E : catacombes 0, dialogue 1", p.ligne("après E"));
	}

	[Fact]
	public void essai_donjon_n_puis_l_escalier_ramene_au_monde_et_la_sauvegarde_ignore_l_instance()
	{
		// « niveau 75 » est borné à 70 ; « donjon 1 » : le Sanctuaire ; reculer vers l'escalier, E, puis avancer dehors.
		Partie p = Partie.essai("donjon", "jeu\nniveau 75\ndonjon 1\ntouche 31 0.5 1.1\ntouche 18 1.5 1.55\ntouche 17 1.8 2.3\nquitter 3\n");
		Assert.Equal(0, p.code);
		Assert.Contains("Partie sauvegardée (niveau 70).", p.sortie);
		string s = p.fichier("Partie/broceliande-perso-1.txt");
		Assert.Equal(70, Partie.valeur(s, "niveau"));
		Assert.Equal(0, Partie.valeur(s, "experience"));
		// Dans l'instance, la sauvegarde écrirait la sortie (0, −1923) telle quelle ; sorti, on a marché un peu dehors.
		double x = Partie.valeur(s, "pos_x") / 100.0, z = Partie.valeur(s, "pos_z") / 100.0;
		// This is the distance from the exit point (0, −1923). At least 0.5 m shows the saved
		// position comes from walking outside, not the exit as written; the upper bound keeps it
		// near the stairs.
		double d = Math.Sqrt(x * x + (z + 1923) * (z + 1923));
		Assert.InRange(d, 0.5, 10);
	}

	[Fact]
	public void coups_recus_ne_repoussent_pas_a_travers_les_murs()
	{
		// 3072 séries de coups (1 à 3) reçus de chaque côté, dans chaque case des catacombes.
		Partie p = Partie.banc("recul");
		Assert.Equal(0, p.code);
		Assert.DoesNotContain("RECUL encore présent", p.erreurs);
		// The count must be exact. A different number of trials means the scenario changed, not
		// that walls hold.
		Assert.Contains("recul : 3072 essais, 0 passages au travers d'un mur", p.erreurs);
	}

	[Fact]
	public void le_chemin_des_catacombes_mene_de_l_entree_a_la_crypte()
	{
		// En suivant instance_chemin pas à pas, sans jamais rester bloqué 2 s.
		Partie p = Partie.banc("parcours");
		Assert.Equal(0, p.code);
		// Only the success flag and a zero stuck count are fixed; the time in seconds is left
		// free.
		Assert.Matches(@"parcours : crypte atteinte 1 en \d+ s \(bloqué 0\)", p.ligne("parcours :"));
	}
}
