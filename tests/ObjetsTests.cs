// Consommables (potions et repas, recharge des potions, la pierre de rappel ne s'utilise pas
// depuis le sac), fouiller une dépouille (sac plein compris), sac et feuille de personnage (équiper, trier,
// glisser, vers la barre).
using System.Linq;
using Xunit;

public class ObjetsTests
{

	// Une sauvegarde de niveau n dont le sac est donné (les cases absentes sont vides).
	static string sauvegarde(int niveau, int bourse, params (int id, int q)[] sac) =>
		Partie.sauvegarde(new[] { "niveau " + niveau, "bourse " + bourse, "sac_0 0", "sacq_0 0" }
			.Concat(sac.SelectMany((o, c) => new[] { $"sac_{c} {o.id}", $"sacq_{c} {o.q}" })).ToArray());

	[Fact]
	public void tout_prendre_vide_la_depouille_dans_le_sac_et_la_bourse()
	{
		// Un gobelin abattu à 1,8 m, avec une cotte (19), un os (25) et 9 deniers ; E, puis « Tout prendre ».
		Partie p = Partie.banc("butin", "FIN=19");
		Assert.Equal(0, p.code);
		Assert.Contains("dépouille proche : oui", p.erreurs);
		Assert.Contains("butin ouvert : 1", p.erreurs);
		Assert.Contains("bourse 9, butin ouvert 0, dépouille à fouiller non", p.ligne("après « Tout prendre »"));
		string s = p.fichier("broceliande-perso-1.txt");
		Assert.Equal(9, Partie.valeur(s, "bourse"));
		Assert.Equal(168, Partie.valeur(s, "sac_0"));      // la pierre de rappel de départ
		Assert.Equal(19, Partie.valeur(s, "sac_1"));
		Assert.Equal(25, Partie.valeur(s, "sac_2"));
	}

	[Fact]
	public void sac_plein_les_deniers_sont_pris_les_objets_restent_sur_la_depouille()
	{
		// Une seule case libre : la cotte y entre, l'os ne trouve plus de place ; la fenêtre reste ouverte.
		var sac = new[] { (168, 1) }.Concat(Enumerable.Repeat((1, 1), 22)).ToArray();
		Partie p = Partie.banc("butin", d => Partie.poser(d, "broceliande-perso-1.txt", sauvegarde(1, 4, sac)), "FIN=19");
		Assert.Equal(0, p.code);
		// The deniers are taken even though the sack is full: 4 + 9 = 13.
		Assert.Contains("bourse 13, butin ouvert 1, dépouille à fouiller oui", p.ligne("après « Tout prendre »"));
		string s = p.fichier("broceliande-perso-1.txt");
		Assert.Equal(13, Partie.valeur(s, "bourse"));
		Assert.Equal(19, Partie.valeur(s, "sac_23"));
		// The 22 fillers must stay in slots 1 to 22, so the loot did not displace them.
		Assert.Equal(22, Enumerable.Range(1, 22).Count(c => Partie.valeur(s, $"sac_{c}") == 1));
	}

	[Fact]
	public void clic_sur_le_sac_equipe_et_refuse_la_pierre_de_rappel()
	{
		// Sac : pierre (0), cotte 19, heaume 23, jambières 14, défense 10, anneau 21 ; clic sur 0, 3, puis 2.
		Partie p = Partie.banc("fiche", "FIN=20");
		Assert.Equal(0, p.code);
		// PV 100 + 10 × endurance (4 + 2) ; armure 18 + 12 : 30 / (30 + 100 + 20 × 1).
		Assert.StartsWith("porté : casque 23 torse 0 mains 0 ; PV 160 armure-réduction 0.20", p.ligne("porté :"));
		string s = p.fichier("broceliande-perso-1.txt");
		Assert.Equal(168, Partie.valeur(s, "sac_0"));      // « ne se porte pas » : la pierre reste
		Assert.Equal(19, Partie.valeur(s, "sac_1"));
		Assert.Equal(0, Partie.valeur(s, "sac_2"));
		Assert.Equal(0, Partie.valeur(s, "sac_3"));
		Assert.Equal(23, Partie.valeur(s, "porte_0"));     // tête
		Assert.Equal(14, Partie.valeur(s, "porte_7"));     // jambes
	}

	[Fact]
	public void trier_empile_et_range_par_type_puis_rarete_et_glisser_deplace()
	{
		Partie p = Partie.banc("sac", "FIN=18");
		Assert.Equal(0, p.code);
		Assert.StartsWith("avant tri : 168×1 10×2 13×1 26×2 19×1 11×1 12×1 8×1 27×1 0×0", p.ligne("avant tri"));
		// Tête (casque 12), torse (19), mains (gants 8 puis gantelets 13, le plus rare d'abord), potions (27 puis 26),
		// matériau (cuir 11), divers (pierre 168, rare, puis défense 10), les cases vides à la fin.
		Assert.StartsWith("après tri : 12×1 19×1 8×1 13×1 27×1 26×2 11×1 168×1 10×2 0×0", p.ligne("après tri"));
		Assert.StartsWith("après glisser 0 → 11 : case 0 = 0, case 11 = 12", p.ligne("après glisser"));
		string s = p.fichier("broceliande-perso-1.txt");
		Assert.Equal(12, Partie.valeur(s, "sac_11"));
		Assert.Equal(2, Partie.valeur(s, "sacq_8"));
	}

	[Fact]
	public void potion_glissee_du_sac_vers_la_barre_y_prend_une_seule_case()
	{
		// Deux potions mineures (26) en case 0, glissées sur la case 8 de la barre : elle quitte la case 4.
		Partie p = Partie.banc("sac_barre", "FIN=18");
		Assert.Equal(0, p.code);
		Assert.StartsWith("barre : 0 1 2 -1 127 268 -1 126 -1 -1 · sac[0] = 26×2", p.ligne("barre :"));
		string s = p.fichier("broceliande-perso-1.txt");
		Assert.Equal(126, Partie.valeur(s, "barre_7"));
		Assert.Equal(-1, Partie.valeur(s, "barre_3"));
	}

	[Fact]
	public void le_pain_se_mange_et_rend_la_vie_en_douze_secondes()
	{
		// À 20 PV sur 100, le pain (114 : 90 PV en 12 s) ; mesure 360 images (12 s) plus tard.
		Partie p = Partie.banc("camelot_boulanger", "MANGER=1", "FIN=381");
		Assert.Equal(0, p.code);
		Assert.Contains("camelot_boulanger : PV avant le pain 20", p.erreurs);
		Assert.Contains("manger : 1", p.erreurs);
		// PV au plein (100 au niveau 1), le repas fini.
		var m = System.Text.RegularExpressions.Regex.Match(p.ligne("camelot_boulanger : PV 360"), @"après (\d+) \(repas restant (-?[\d.]+) s\)");
		Assert.Equal("100", m.Groups[1].Value);
		Assert.InRange(double.Parse(m.Groups[2].Value, System.Globalization.CultureInfo.InvariantCulture), -0.05, 0.05);
		string s = p.fichier("broceliande-perso-1.txt");
		// No slot may still hold the bread (114), so eating used it up.
		Assert.DoesNotContain(Enumerable.Range(0, 24), c => Partie.valeur(s, $"sac_{c}") == 114);
	}

	[Fact]
	public void potion_de_la_barre_soigne_puis_attend_sa_recharge_de_vingt_secondes()
	{
		// Niveau 10 au milieu du camp des gobelins, trois potions mineures ; « 4 » (case 4 : 126) à 3 s puis à 5 s,
		// blessé les deux fois : la seconde tombe dans les 20 s de recharge et ne boit rien.
		Partie p = Partie.essai("potion", "jeu\npos 160 124\ntouche 5 3 3.05\ntouche 5 5 5.05\nquitter 6\n",
			d => Partie.poser(d, "broceliande-perso-1.txt", sauvegarde(10, 0, (168, 1), (26, 3))));
		Assert.Equal(0, p.code);
		Assert.Contains("Sauvegarde chargée : niveau 10.", p.sortie);
		string s = p.fichier("Partie/broceliande-perso-1.txt");
		// Only one potion was drunk (3 → 2); the second press fell inside the recharge.
		Assert.Equal(26, Partie.valeur(s, "sac_1"));
		Assert.Equal(2, Partie.valeur(s, "sacq_1"));
		// Key « 4 » maps to bar index 3.
		Assert.Equal(126, Partie.valeur(s, "barre_3"));
	}
}
