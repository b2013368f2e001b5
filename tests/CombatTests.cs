// Cibler et combattre, compétences et barre d'action, mort et relève, grimoire ;
// et les règles qu'ils portent : expérience et niveaux, dégâts, armure, écu du guerrier.
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class CombatTests
{
	// Un dégât affiché (entier tronqué d'une différence de flottants) : la valeur des règles, à l'unité près.
	static void degats(double attendu, double mesure) => Assert.InRange(mesure, Math.Floor(attendu) - 1, Math.Floor(attendu));

	// La flèche d'un archer de niveau n (34 × (1 + 0,12 (n−1))), contre une créature de niveau m
	// (× 1 − 0,06 (m−n), entre 0,4 et 1,25), en coup critique (CRITIQUE=1 : × 1,8).
	static double fleche(int n, int m) => 34 * (1 + 0.12 * (n - 1)) * Math.Clamp(1 - 0.06 * (m - n), 0.4, 1.25) * 1.8;
	// L'expérience convertie (J.xp_gagne) et la montée de niveau (30 + 35 n points par niveau).
	static int xp_gagne(int q) => q > 0 ? Math.Max(1, (q + 2) / 4) : 0;
	static (int niveau, int xp) gagner(int niveau, int xp, int q)
	{
		xp += xp_gagne(q);
		// One gain can cross several levels, and nothing is added past level 70. With 2000 raw
		// points, xp_gagne gives 500. Levels 1 to 4 cost 65, 100, 135 and 170, which leaves 30 at
		// level 5, where 205 is needed.
		while (niveau < 70 && xp >= 30 + 35 * niveau) { xp -= 30 + 35 * niveau; niveau++; }
		return (niveau, xp);
	}

	[Fact]
	public void tab_choisit_du_plus_proche_au_plus_loin_la_fleche_ne_touche_que_la_cible_et_echap_la_lache()
	{
		// Trois gobelins (niveau 3) devant un archer de niveau 6 : au milieu à 8 m, à gauche et à droite à 13 m.
		Partie p = Partie.banc("ciblage", "FIN=53", "CRITIQUE=1");
		Assert.Equal(0, p.code);
		// Substring(12) drops the 12-character prefix "Tab : cible ". Four presses cycle through
		// the three goblins.
		string[] tab = p.erreurs.Split('\n').Where(l => l.StartsWith("Tab : cible ")).Select(l => l.Substring(12).Trim()).ToArray();
		Assert.Equal(4, tab.Length);
		Assert.Equal("milieu", tab[0]);
		Assert.Equal("gauche", tab[1]);        // à distance égale, la gauche d'abord
		Assert.Equal(new[] { "droite", "gauche", "milieu" }, tab.Distinct().OrderBy(s => s));
		Assert.StartsWith("clic : cible gauche, souris capturée 0", p.ligne("clic :"));
		// F : une flèche, sur la cible choisie au clic, et sur elle seule.
		double[] f = Partie.nombres(p.ligne("flèche :"));
		// fleche(6, 3) = 34 × 1.6 × 1.18 × 1.8 ≈ 115.5, so the hit goblin must show 783 or 784.
		degats(900 - fleche(6, 3), f[0]);
		Assert.Equal(new double[] { 900, 900, 900 }, new[] { f[1], f[2], f[3] });   // PV max, milieu, droite
		// Échap avec une cible : la cible est lâchée, sans ouvrir le menu.
		Assert.StartsWith("Échap : cible aucune, menu 0", p.ligne("Échap :"));
		Assert.Equal(1, Partie.valeur(p.fichier("broceliande-perso-1.txt"), "fleches_tirees"));
	}

	[Fact]
	public void guerrier_enchaine_trois_coups_pare_de_face_a_l_ecu_et_lance_ses_competences()
	{
		Partie p = Partie.banc("guerrier", "FIN=276", "CRITIQUE=1");
		Assert.Equal(0, p.code);
		// Niveau 6 : PV (100 + 15×5) × 1,3 ; armure de classe 10 + 5×6 ; coup = flèche × 1,1.
		double[] g = Partie.nombres(p.ligne("guerrier niv."));
		// The expected values are 227 PV (175 × 1.3 = 227.5, truncated), armour 40 and a strike of
		// 59 (59.84, truncated). The listed strike leaves out the level gap and the crit.
		Assert.Equal(new double[] { 6, (int)((100 + 15 * 5) * 1.3), 10 + 5 * 6, (int)(34 * 1.6 * 1.1) }, g);
		double coup = fleche(6, 3) * 1.1;
		double[] c1 = Partie.nombres(p.ligne("coup 26 :")), c2 = Partie.nombres(p.ligne("coup 42 :")), c3 = Partie.nombres(p.ligne("coup 62 :"));
		Assert.Equal(new double[] { 0, 1, 2 }, new[] { c1[1], c2[1], c3[1] });    // combo 0, 1, 2
		// The expected blows are 127.1 for the first two and 203.4 for the combo finisher.
		degats(coup, c1[2]); degats(coup, c2[2]); degats(coup * 1.6, c3[2]);    // le 3e coup × 1,6
		Assert.Equal(new double[] { 7, 14, 21 }, new[] { c1[3], c2[3], c3[3] }); // +5 de rage, +2 par créature touchée
		// Un gobelin frappe pour 8 × (1 − 40/260) : l'écu levé de face n'en laisse passer que 30 %.
		int ecu = (int)Partie.nombres(p.ligne("écu levé :"))[0], sans = (int)Partie.nombres(p.ligne("sans l'écu :"))[0];
		Assert.True(sans >= 6, "sans l'écu : " + sans);
		// The + 1 allows for truncating both displayed values. Unshielded, the blow is 8 × 220/260
		// ≈ 6.77.
		Assert.True(ecu > 0 && ecu <= 0.3 * sans + 1, $"écu levé : {ecu}, sans : {sans}");
		degats(coup * 2.5, Partie.nombres(p.ligne("frappe héroïque :"))[0]);
		// Charge : de 13,7 m au contact, le loup étourdi ; tourbillon : les quatre loups autour.
		double[] ch = Partie.nombres(p.ligne("après la charge :"));
		Assert.True(ch[0] < 2.5 && ch[1] > 0, p.ligne("après la charge :"));
		Assert.StartsWith("tourbillon : 4 loups touchés sur 4", p.ligne("tourbillon :"));
	}

	[Fact]
	public void competences_de_la_barre_et_experience_convertie_montent_les_niveaux()
	{
		// 2000 points bruts à un personnage neuf, puis « 1 » (tir puissant) sur un gobelin de niveau 3.
		Partie p = Partie.banc("competences", "FIN=31");
		Assert.Equal(0, p.code);
		var (n, x) = gagner(1, 0, 2000);
		Assert.Equal((5, 30), (n, x));
		Assert.StartsWith($"niveau {n},", p.ligne("niveau "));
		// Le tir puissant (×3) abat le gobelin ; sa recharge de 4 s est entamée de 20 images.
		Assert.StartsWith("après tir puissant : 0 PV, recharge 3.3 s", p.ligne("après tir puissant"));
		// Le gobelin vaut 45 × (1 + 0,1 × (3 − 5)) points bruts.
		(n, x) = gagner(n, x, (int)(45 * 0.8 + 0.5));
		string s = p.fichier("broceliande-perso-1.txt");
		Assert.Equal(n, Partie.valeur(s, "niveau"));
		Assert.Equal(x, Partie.valeur(s, "experience"));
		Assert.Equal(1, Partie.valeur(s, "ennemis_abattus"));
	}

	[Fact]
	public void grimoire_glisse_une_competence_dans_la_barre_et_les_fleches_font_leurs_degats()
	{
		// Archer de niveau 15, trois gobelins de 4000 PV ; P ouvre le grimoire, l'icône 3 glisse sur la case 6.
		Partie p = Partie.banc("sorts", "FIN=96", "CRITIQUE=1");
		Assert.Equal(0, p.code);
		Assert.Contains("grimoire ouvert : 1", p.erreurs);
		Assert.Contains("barre : case 6 = 3 (Flèche enflammée)", p.erreurs);
		Assert.Equal(3, Partie.valeur(p.fichier("broceliande-perso-1.txt"), "barre_5"));
		// At a gap of 12 levels the factor 1.72 is clamped to 1.25. This gives 34 × 2.68 × 1.25 ×
		// 1.8 ≈ 205.0.
		double b = fleche(15, 3);
		// Les dégâts sur g0 / g1 / g2 (g1, au milieu, est la cible) et l'entrave de la cible.
		double[] sort(string nom)
		{
			Match m = Regex.Match(p.ligne(nom + " :"), @"dégâts (\d+) / (\d+) / (\d+).*entrave ([\d.]+)");
			// The invariant culture makes the decimal point in the entrave value parse in any
			// locale.
			return Enumerable.Range(1, 4).Select(k => double.Parse(m.Groups[k].Value, CultureInfo.InvariantCulture)).ToArray();
		}
		// La touche « 6 » lance la flèche enflammée (160 %) sur la cible seule.
		double[] fe = sort("Flèche enflammée");
		degats(b * 1.6, fe[1]); Assert.Equal(0, fe[0]); Assert.Equal(0, fe[2]);
		double[] gi = sort("Flèche de givre");
		degats(b * 1.2, gi[1]); Assert.InRange(gi[3], 2.0, 3.0);   // prise dans le givre 3 s
		degats(b * 2.2, sort("Flèche perforante")[1]);
		// La pluie frappe tout ce qui est à 5 m de la cible : 60 % par volée.
		double[] pl = sort("Pluie de flèches");
		degats(b * 0.6, pl[0]); degats(b * 0.6, pl[2]);
	}

	[Fact]
	public void druide_soigne_lance_le_trait_de_lune_les_ronces_et_l_esprit_du_loup()
	{
		// Druide de niveau 6 à 40 % de ses PV, « 1 » (souffle de vie), F, « 2 » (ronces), « 3 » (esprit du loup).
		Partie p = Partie.banc("druide", "FIN=71");
		Assert.Equal(0, p.code);
		// PV 100 + 15×5 ; 40 % puis +30 % ; mana 100 + 8×5, moins les 30 du soin.
		Assert.Equal(new double[] { (int)(175 * 0.7), 175, 140 - 30, 140 }, Partie.nombres(p.ligne("après le soin :")));
		Assert.True(Partie.nombres(p.ligne("trait de lune :"))[0] < 800, p.ligne("trait de lune :"));
		Assert.InRange(Partie.nombres(p.ligne("ronces :"))[0], 3.5, 4.0);
		Assert.StartsWith("esprit : 1 ;", p.ligne("esprit :"));
	}

	[Fact]
	public void mort_hors_des_regions_libres_releve_a_camelot_apres_trois_secondes_et_demie()
	{
		// Tombé à (−300, 40) : 3,5 s plus tard, debout au point de départ de Camelot (554, 177).
		Partie p = Partie.banc("position", "FIN=161");
		Assert.Equal(0, p.code);
		Assert.StartsWith("départ : 554.0 177.0", p.ligne("départ :"));
		Assert.StartsWith("après la mort : 554.0 177.0, mort 0", p.ligne("après la mort :"));
		string s = p.fichier("broceliande-perso-1.txt");
		// Positions are saved in hundredths, so 554.0 is stored as 55400.
		Assert.Equal(55400, Partie.valeur(s, "pos_x"));
		Assert.Equal(17700, Partie.valeur(s, "pos_z"));
	}
}
