// Sire Keu, Viviane, les donneurs de quêtes et le journal ; états 0 offerte, 1 en cours, 2 à rendre, 3 finie.
using System.Text.RegularExpressions;
using Xunit;

public class QuetesTests
{

	/// <summary>
	/// The save text is written as broceliande-perso-1.txt in the game folder before the scripted
	/// run starts, so every scenario begins from that exact state.
	/// </summary>
	static Partie essai(string nom, string scenario, string save) =>
		Partie.essai(nom, scenario, d => Partie.poser(d, "broceliande-perso-1.txt", save));

	// Dix sangliers faits (état 2) : E près de Keu, « Terminer la quête » (un bouton, centré en (960,631)) rend
	// 400 → 100 points (xp_gagne) et l'anneau 22 ; Keu offre aussitôt la quête 2, « Accepter » en (866,729).
	// Un clic répété en (960,631) tombe entre les deux boutons de l'offre suivante.
	[Fact]
	public void essai_keu_rendre_la_chasse_puis_accepter_les_pillards()
	{
		// Each click is sent twice, 0.3 s apart. The asserts below allow only one hand-in and one
		// acceptance, so a repeated click must not hand in or accept a second time.
		Partie p = essai("keu", "jeu\npos_ville -104 6\ntouche 18 0.5 0.6\nclic 960 631 1.0\nclic 960 631 1.3\n" +
			"clic 866 729 2.0\nclic 866 729 2.3\nquitter 3\n",
			Partie.sauvegarde("niveau 1", "experience 0", "quete_numero 0", "quete_etat 2", "quete_abattus 10", "sac_0 168", "sacq_0 1"));
		Assert.Contains("Objet reçu (quête) : Anneau du sénéchal", p.sortie);
		string s = p.fichier("Partie/broceliande-perso-1.txt");
		Assert.Equal(1, Partie.valeur(s, "quete_numero"));
		Assert.Equal(1, Partie.valeur(s, "quete_etat"));
		// The kill counter starts again from 0 for the newly accepted quest; it does not carry the
		// ten boars over.
		Assert.Equal(0, Partie.valeur(s, "quete_abattus"));
		// 100 points : le niveau 1 en demande 65 (30 + 35 × niveau), il en reste 35 au niveau 2.
		Assert.Equal(2, Partie.valeur(s, "niveau"));
		Assert.Equal(35, Partie.valeur(s, "experience"));
		// Slot 0 already holds item 168, so the ring lands in the next slot.
		Assert.Equal(22, Partie.valeur(s, "sac_1"));
	}

	// Des brigands (espèce 3) tués pour de vrai au camp (-224,-104) : ils comptent pour Yvain (brigands, zone de 90 m),
	// pas pour Keu (sangliers), Dodinel (loups), Blaise (le chef Ossian) ni Bédoier (espèce 3, mais au fort de la Lune noire).
	[Fact]
	public void essai_abattre_des_brigands_ne_compte_que_pour_la_bonne_espece_le_bon_chef_et_la_bonne_zone()
	{
		Partie p = essai("brigands", "jeu\nface 3 8\ntouche 33 0.5 5\nquitter 5\n",
			Partie.sauvegarde("niveau 30", "quete_numero 0", "quete_etat 1", "quete_abattus 9", "dodinel_numero 0", "dodinel_etat 1",
				"yvain_numero 0", "yvain_etat 1", "bedoier_numero 0", "bedoier_etat 1", "blaise_numero 0", "blaise_etat 1", "sac_0 168", "sacq_0 1"));
		string s = p.fichier("Partie/broceliande-perso-1.txt");
		// How many brigands die depends on the fight, so the other counts are checked against this
		// number rather than a fixed one.
		int tues = Partie.valeur(s, "ennemis_abattus");
		Assert.True(tues >= 1, "aucun brigand abattu");
		Assert.Equal(tues, Partie.valeur(s, "yvain_compte"));
		// Yvain's quest becomes ready to hand in at 8 kills; below that it stays in progress.
		Assert.Equal(tues >= 8 ? 2 : 1, Partie.valeur(s, "yvain_etat"));
		// Keu stays at 9, one short of 10. A brigand wrongly counted as a boar would also move his
		// state to 2.
		Assert.Equal(9, Partie.valeur(s, "quete_abattus"));
		Assert.Equal(1, Partie.valeur(s, "quete_etat"));
		foreach (string cle in new[] { "dodinel", "blaise", "bedoier" })
		{
			Assert.Equal(0, Partie.valeur(s, cle + "_compte"));
			Assert.Equal(1, Partie.valeur(s, cle + "_etat"));
		}
	}

	// Après Keu (état 3) : Grognard (le chef 1) pour les gantelets 32, puis dix cuirs rapportés (retirés du sac) pour la Larme 33 ;
	// la troisième quête (niveau 10) reste offerte.
	[Fact]
	public void banc_dame_du_lac_chef_puis_collecte()
	{
		// FIN is the bench's last frame.
		Partie p = Partie.banc("dame", "FIN=32");
		string e = p.erreurs;
		Assert.Contains("Dame : quête proposée 1, portée 1", e);
		Assert.Contains("dialogue ouvert : 1", e);
		Assert.Contains("chef : Grognard", e);
		Assert.Contains("après la quête 1 : quête 1 état 0 ; gantelets dans le sac : 1 ; dialogue suivant 1", e);
		Assert.Contains("collecte : état 2 compte 10", e);
		Assert.Contains("fin : quête 2 état 0 ; cuirs restants 0 ; Larme du Lac 1", e);
		string j = p.fichier("banc.txt");
		Assert.Contains("Objet reçu (quête de la Dame du Lac) : Gantelets de la Dame", j);
		Assert.Contains("Objet reçu (quête de la Dame du Lac) : Larme du Lac", j);
		string s = p.fichier("broceliande-perso-1.txt");
		Assert.Equal(2, Partie.valeur(s, "dame_numero"));
		Assert.Equal(0, Partie.valeur(s, "dame_etat"));
		Assert.Equal(1, Partie.valeur(s, "quete_numero"));   // Keu : ses deux quêtes finies (état 3), gardées telles
		Assert.Equal(3, Partie.valeur(s, "quete_etat"));
		// 900 → 225 et 700 → 175 points : 65, 100 et 135 pour passer aux niveaux 2, 3 et 4, il en reste 100.
		Assert.Equal(4, Partie.valeur(s, "niveau"));
		// 900 + 700 = 1600 → 400 points; 400 − 65 − 100 − 135 = 100.
		Assert.Equal(100, Partie.valeur(s, "experience"));
	}

	// Au niveau 10, Dodinel, Yvain et Blaise : deux quêtes chacun (loups, chefs, poussière d'os à rapporter), leurs
	// récompenses ; ensuite Yvain offre sa 3e quête (niveau 9), Blaise non (niveau 12), Dodinel n'en a plus.
	[Fact]
	public void banc_donneurs_accepter_accomplir_rendre_et_niveau_requis()
	{
		Partie p = Partie.banc("donneurs", "FIN=96");
		string e = p.erreurs;
		// Three givers with two quests each give six offers and six completions.
		Assert.Equal(6, Regex.Matches(e, @"quête proposée 1, à portée 1").Count);
		Assert.Equal(6, Regex.Matches(e, @"objectif atteint : à rendre 1").Count);
		Assert.Contains("récompenses : bottes 1 pèlerine 1 pourpoint 1 chevalière 1 amulette 1 potion 1 ; poussière restante 0", e);
		Assert.Contains("Dodinel le Sauvage : quête proposée 0", e);
		Assert.Contains("Sire Yvain : quête proposée 1", e);
		Assert.Contains("Blaise l'ermite : quête proposée 0", e);
		string s = p.fichier("broceliande-perso-1.txt");
		Assert.Equal(2, Partie.valeur(s, "dodinel_numero"));
		Assert.Equal(2, Partie.valeur(s, "yvain_numero"));
		Assert.Equal(0, Partie.valeur(s, "yvain_etat"));
		Assert.Equal(2, Partie.valeur(s, "blaise_numero"));
	}

	// Le journal (J) s'ouvre sur quatre suivis (Keu, Viviane, Dodinel à rendre, Yvain) et on y choisit la 3e quête,
	// sans exception ; ses suivis sont ceux que la sauvegarde garde.
	[Fact]
	public void banc_journal_de_quetes()
	{
		Partie p = Partie.banc("journal", "FIN=15");
		Assert.DoesNotContain("Exception", p.erreurs);
		string s = p.fichier("broceliande-perso-1.txt");
		Assert.Equal(1, Partie.valeur(s, "quete_numero"));
		Assert.Equal(4, Partie.valeur(s, "quete_abattus"));
		Assert.Equal(2, Partie.valeur(s, "dame_numero"));
		Assert.Equal(2, Partie.valeur(s, "dodinel_etat"));
		Assert.Equal(8, Partie.valeur(s, "dodinel_compte"));
		Assert.Equal(3, Partie.valeur(s, "yvain_compte"));
	}

	// Le jeu vérifie lui-même ses 58 quêtes (offre, objectif, rendu, chaînes) au niveau voulu.
	[Fact]
	public void banc_quetes30_toutes_les_chaines_sans_erreur()
	{
		// Le banc du jeu parcourt chaque chaîne de quêtes, niveau par niveau, et compte ses erreurs.
		Partie p = Partie.banc("quetes30", "FIN=300");
		Assert.Matches(@"BILAN quetes30 : \d+ quêtes, 0 erreur\(s\)", p.erreurs);
		// Besides the zero-error summary, no single error line may appear, even if the summary
		// were miscounted.
		Assert.DoesNotContain("ERREUR", p.erreurs);
	}
}
