// Marchands, habitants et maîtres de Camelot, pierres de lien et de rappel, métiers, cartes, son.
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

public class MondeTests
{

	static string perso(Partie p) => p.fichier("Partie/broceliande-perso-1.txt");

	// Anseau (ville_point(-104,-9)), fenêtre de C_marchand à 1080p : accueil de 2 lignes, donc la potion mineure (8 deniers)
	// en (238,350), « Vendre les objets gris » en (340,622), la ligne de rachat en (340,718) ; case s du sac en (1244+72s, 287).
	// Chaque clic est répété : une fois fait, le suivant ne peut plus rien (bourse trop maigre, plus de gris, case vide, rachat pris).
	[Fact]
	public void essai_marchand_achat_par_un_et_par_cinq_vente_des_gris_d_une_pile_et_rachat()
	{
		// A sack slot s sits at x = 1244 + 72s, so 1244 is slot 0 (the stone) and 1460 is slot 3
		// (the leathers). The clicks at 3.3 to 3.7 fall inside the Shift hold from 3.0 to 3.9 s,
		// and 42 deniers pay for only one batch of five.
		Partie p = Partie.essai("marchand",
			"jeu\npos_ville -104 -7\ntouche 18 0.5 0.6\n" +
			"clic 238 350 1.0\nclic 238 350 1.3\nclic 238 350 1.6\n" +          // 10 deniers : une potion (8), puis plus assez
			"clic 340 622 2.0\nclic 340 622 2.3\nclic 340 622 2.6\n" +          // gris : 13 défenses × 3 + 1 os × 1 = 40
			"touche 42 3.0 3.9\nclic 238 350 3.3\nclic 238 350 3.5\nclic 238 350 3.7\n" + // Maj : cinq potions (40)
			"clic 1244 287 4.1\n" +                                              // la pierre de rappel ne se vend pas
			"clic 1460 287 4.4\nclic 1460 287 4.7\n" +                           // la pile de 2 cuirs (5 l'un) : 10
			"clic 340 718 5.3\nclic 340 718 5.6\nclic 340 718 5.9\n" +          // rachat des 2 cuirs pour 10
			"quitter 6.5\n",
			d => Partie.poser(d, "broceliande-perso-1.txt", Partie.sauvegarde("niveau 1", "bourse 10",
				"sac_0 168", "sacq_0 1", "sac_1 10", "sacq_1 13", "sac_2 25", "sacq_2 1", "sac_3 11", "sacq_3 2")));
		Assert.Equal(0, p.code);
		string s = perso(p);
		// 10 − 8 + 40 − 40 + 10 − 10
		Assert.Equal(2, Partie.valeur(s, "bourse"));
		Assert.Equal(168, Partie.valeur(s, "sac_0"));
		Assert.Equal(11, Partie.valeur(s, "sac_1"));   // les cuirs rachetés, dans la première case libre
		Assert.Equal(2, Partie.valeur(s, "sacq_1"));
		// Slot 2 was the single bone, sold with the greys; slot 3 held the leathers, which came
		// back into slot 1 once the greys had emptied it.
		Assert.Equal(0, Partie.valeur(s, "sac_2"));
		Assert.Equal(0, Partie.valeur(s, "sac_3"));
		Assert.Equal(26, Partie.valeur(s, "sac_4"));   // 1 + 5 potions sur la même pile
		Assert.Equal(6, Partie.valeur(s, "sacq_4"));
	}

	// L'étal du boulanger Jehan (un habitant) s'ouvre avec E, comme un marchand.
	[Fact]
	public void banc_camelot_boulanger_ouvre_la_boutique_de_jehan()
	{
		Partie p = Partie.banc("camelot_boulanger", "FIN=10");
		Assert.Contains("camelot_boulanger : boutique ouverte 1 (Jehan)", p.erreurs);
	}

	// Dame Héloïse (atelier d'alchimie, ville_point(-99,-85)) : E, « Oublier : Alchimie » (le métier retombe à 1),
	// puis E, « Apprendre : Alchimie » (un seul métier connu : permis). Le premier bouton des deux dialogues couvre (860,640).
	[Fact]
	public void essai_maitre_alchimiste_fait_oublier_puis_enseigne_son_metier()
	{
		Partie p = Partie.essai("maitre",
			"jeu\npos_ville -99 -83\ntouche 18 0.5 0.6\nclic 860 640 1.0\nclic 860 640 1.3\n" +
			"touche 18 2.0 2.1\nclic 860 640 2.5\nclic 860 640 2.8\nquitter 3.5\n",
			d => Partie.poser(d, "broceliande-perso-1.txt", Partie.sauvegarde("niveau 5",
				"metier_0 30", "appris_0 1", "metier_3 25", "appris_3 1", "sac_0 168", "sacq_0 1")));
		string s = perso(p);
		// The learned flag stays at 1 because the trade was forgotten and then learned again; only
		// its level falls back.
		Assert.Equal(1, Partie.valeur(s, "appris_3"));
		Assert.Equal(1, Partie.valeur(s, "metier_3"));    // 25 perdu en l'oubliant
		Assert.Equal(1, Partie.valeur(s, "appris_0"));
		Assert.Equal(30, Partie.valeur(s, "metier_0"));
	}

	// Lier la pierre 8, rappel à Camelot (6 s d'incantation, puis 180 s de recharge), rappel à la pierre liée,
	// puis un rappel interrompu en marchant : on reste sur place et la recharge ne repart pas.
	[Fact]
	public void banc_rappel_lier_voyager_recharge_et_interruption()
	{
		Partie p = Partie.banc("rappel", "FIN=959");
		string e = p.erreurs, j = p.fichier("banc.txt");
		Assert.Contains("rappel : pierre à portée 8 (Le carrefour de la Gaste), pierre dans le sac 1, barre[5] 268", e);
		Assert.Contains("rappel : pierre liée 8 (Le carrefour de la Gaste)", e);
		Assert.Contains("Pierre de rappel liée à : Le carrefour de la Gaste.", j);
		Assert.Contains("Pierre de rappel : au château de Camelot.", j);
		Assert.Contains("Pierre de rappel : à la pierre de lien : Le carrefour de la Gaste.", j);
		Assert.Equal(2, Regex.Matches(j, "Pierre de rappel : ").Count);   // l'incantation interrompue ne porte nulle part
		// Arrivée à Camelot vers l'image 18 + 180 ; à l'image 422, 7,5 s de recharge sont passées sur 180.
		Match m = Regex.Match(e, @"rappel : à (\d+) m du point de Camelot \(554 177\), recharge (\d+) s");
		Assert.True(m.Success, e);
		Assert.Equal("0", m.Groups[1].Value);
		// From arrival at image 198 to image 422 is 224 images, about 7.5 s at 30 images per
		// second, so about 172.5 s should remain. The range allows a frame or so either way.
		Assert.InRange(int.Parse(m.Groups[2].Value), 171, 174);
		m = Regex.Match(e, @"rappel : à ([\d.]+) m de la pierre « Le carrefour de la Gaste »");
		Assert.True(m.Success, e);
		Assert.True(double.Parse(m.Groups[1].Value, System.Globalization.CultureInfo.InvariantCulture) < 4);
		m = Regex.Match(e, @"rappel : après l'interruption, à (\d+) m de Camelot");
		Assert.True(m.Success, e);
		// More than 1000 m from Camelot shows the interrupted cast left the character where it
		// stood.
		Assert.True(int.Parse(m.Groups[1].Value) > 1000);
		// Line endings are normalised first, because the two keys must be written on consecutive
		// lines.
		Assert.Contains("sauvegarde : lien_rappel 8\nrappel_recharge 0", e.Replace("\r", ""));
		string s = p.fichier("broceliande-perso-1.txt");
		Assert.Equal(8, Partie.valeur(s, "lien_rappel"));
		Assert.Equal(0, Partie.valeur(s, "rappel_recharge"));
	}

	// Les six métiers appris : cueillir, miner, dépecer (1 ou 2 objets, le métier gagne un point), fabriquer une potion,
	// et l'anneau de cuivre seulement près d'une enclume.
	[Fact]
	public void banc_metiers_recolte_depecage_fabrication_et_enclume()
	{
		Partie p = Partie.banc("metiers", "FIN=227");
		string e = p.erreurs;
		Assert.Matches(@"sauge : [12], herboristerie 2\s", e);
		Assert.Matches(@"cuivre : [12], minage 2\s", e);
		Assert.Matches(@"cuir : [12], dépeçage 2\s", e);
		Assert.Contains("potion fabriquée : 1, alchimie 2", e);
		Assert.Contains("anneau loin de l'enclume : 0", e);
		Assert.Contains("anneau à l'enclume : 1, forge 2", e);
		string s = p.fichier("broceliande-perso-1.txt");
		// tous progressent d'un point, sauf le travail du cuir (4), que le scénario n'exerce pas
		Assert.Equal(new[] { 2, 2, 2, 2, 1, 2 }, Enumerable.Range(0, 6).Select(m => Partie.valeur(s, "metier_" + m)));
		// la bête du premier emplacement d'ennemi (indice 0) se dépèce aussi
		Assert.Matches(@"cuir : [12], dépeçage 2\s", Partie.banc("metiers", "PREMIER=1", "FIN=227").erreurs);
	}

	// Deux métiers au plus ; sans le métier, ni minerai, ni cuir, ni forge, et le métier ne progresse pas.
	[Fact]
	public void banc_metiers_deux_au_plus_et_rien_sans_le_metier()
	{
		Partie p = Partie.banc("metiers", "DEUX=1", "FIN=227");
		string e = p.erreurs;
		Assert.Contains("métiers : troisième refusé 1, appris 2", e);
		Assert.Matches(@"sauge : [12], herboristerie 2\s", e);
		Assert.Contains("cuivre : 0, minage 1", e);
		Assert.Contains("cuir : 0, dépeçage 1", e);
		Assert.Contains("potion fabriquée : 1, alchimie 2", e);
		Assert.Contains("anneau à l'enclume : 0, forge 1", e);
		string s = p.fichier("broceliande-perso-1.txt");
		// Only trades 0 and 3 end up learned; the refused third one leaves no flag.
		Assert.Equal(new[] { 1, 0, 0, 1, 0, 0 }, Enumerable.Range(0, 6).Select(m => Partie.valeur(s, "appris_" + m)));
	}

	// « ; » ouvre la grande carte (la molette n'y change rien) ; Échap la ferme sans ouvrir le menu de pause.
	[Fact]
	public void banc_carte_ouverte_par_la_touche_et_fermee_par_echap()
	{
		Partie p = Partie.banc("carte", "FIN=21");
		// The map must stay open on every image from 12 to 19, through the wheel input, not just
		// at the end.
		for (int i = 12; i <= 19; i++) Assert.Contains($"image {i} : grande carte 1", p.erreurs);
		Assert.Contains("après Échap : grande carte 0, menu 0", p.erreurs);
	}

	// Sur la vue de toutes les zones, un clic dans la zone k rapproche la carte sur la zone k.
	[Fact]
	public void banc_carte7_un_clic_sur_une_zone_la_montre()
	{
		Partie p = Partie.banc("carte7", "FIN=173");
		// Each match gives a world and zone digit pair in output order. The expected 00 to 06
		// means zones 0 to 6 were clicked in turn, all in world 0.
		var apres = Regex.Matches(p.erreurs, @"après le clic : .*\| monde (\d), zone (\d)").Select(m => m.Groups[1].Value + m.Groups[2].Value).ToArray();
		Assert.Equal(Enumerable.Range(0, 7).Select(k => "0" + k), apres);
	}

	// Le son s'ouvre à 44100 Hz ; les volumes des options sont relus au démarrage et réécrits en quittant.
	[Fact]
	public void essai_son_et_volumes_des_options()
	{
		Partie p = Partie.essai("son", "jeu\nquitter 1\n",
			d => Partie.poser(d, "broceliande-options.txt", "volume_musique 0\r\nvolume_effets 400\r\n"));
		Assert.Contains("Son : 44100 Hz, stéréo.", p.sortie);
		string o = p.fichier("Partie/broceliande-options.txt");
		Assert.Equal(0, Partie.valeur(o, "volume_musique"));
		Assert.Equal(400, Partie.valeur(o, "volume_effets"));
	}
}
