/*
 * Saves and restores one character's game as a text file of "key value" lines separated by CRLF.
 * sauvegarde_ecrire collects state from the archer, the quest modules, the inventory and several
 * helper modules. Before writing the new file, it copies the previous file to a backup, but only
 * if that previous file passes sauvegarde_valide. sauvegarde_lire falls back to that backup when
 * the main file fails validation. sauvegarde_charger_fichier keeps the text in a static field and
 * first resets the game with jeu_remise_a_zero. It then reads each key through sauvegarde_valeur
 * or sauvegarde_texte, clamping values and converting older formats. The file ends with two data
 * classes for a character's body and its node indices.
 */
using System;
using System.Runtime.CompilerServices;
using System.Text;

// ===========================================================================
// Sauvegarde de la partie en un fichier texte "cle valeur".
// ===========================================================================
public static class C_sauvegarde {
/// <summary>
/// Seed advanced in place by J.hasard_u32 on each draw, so successive draws share and update this
/// one static state.
/// </summary>
private static uint graine_globale = 12345u;
private static float hasard() {
    // Keeps the low 24 bits and divides by 2^24, giving a value in [0, 1). For example, a masked
    // value of 8388608 gives 0.5.
    return (float) ((J.hasard_u32(ref C_sauvegarde.graine_globale) & 16777215u) / 16777216.0);
}

private static float hasard_entre(float a, float b) {
    // Maps a draw onto [a, b). For example, with a = 2, b = 6 and a draw of 0.25, the result is 2
    // + 4 × 0.25 = 3.
    return a + ((b - a) * C_sauvegarde.hasard());
}

private static bool cherche(string t, string m) {
    // A null text counts as not containing the marker, so validation of a missing file simply
    // fails.
    return ((t) != null) && t.Contains(m);
}

private static string sauvegarde_ecrire_ancien = "";
// Nom de la copie de sécurité d'une sauvegarde.
// La copie sûre n'est renouvelée QUE si le principal est valable.
public static string nom_secours(string fichier) {
    // Cuts at the first ".txt" found anywhere in the name. "perso.txt" becomes
    // "perso-secours.txt", and a name without ".txt" just gets the suffix appended.
    int p = fichier.IndexOf(".txt", StringComparison.Ordinal);
    return (p >= 0 ? fichier.Substring(0, p) : fichier) + "-secours.txt";
}

public static bool sauvegarde_valide(string t) {
    // All three markers are required: one of the two header titles, a "niveau" key that starts a
    // line after a newline, and the key "sacq_23". sauvegarde_ecrire writes "sacq_23" as the very
    // last line, so a file cut short anywhere before its end fails.
    if (((C_sauvegarde.cherche(t, "# Brocéliande") || C_sauvegarde.cherche(t, "# Archer de Brocéliande")) && C_sauvegarde.cherche(t, "\nniveau ")) && C_sauvegarde.cherche(t, J.fmt("sacq_%d ", 23))) {
        return true;
    }
    return false;
}

public static string sauvegarde_lire(string fichier) {
    // Order of preference: a valid main file, then a valid backup, then a non-empty main file even
    // if invalid, and finally null.
    string t = J.plat_lire_fichier(fichier);
    if ((!string.IsNullOrEmpty(t)) && C_sauvegarde.sauvegarde_valide(t)) {
        return t;
    }
    // Set only when the main file had content but failed validation; a missing or empty main file
    // switches to the backup without a log line.
    bool detruit = !string.IsNullOrEmpty(t);
    string s = J.plat_lire_fichier(C_sauvegarde.nom_secours(fichier));
    if ((!string.IsNullOrEmpty(s)) && C_sauvegarde.sauvegarde_valide(s)) {
        if (detruit) {
            J.journal("Sauvegarde %s abîmée : copie de secours utilisée.", fichier);
        }
        return s;
    }
    // Ni l'une ni l'autre n'est valable : mieux vaut un état partiel
    // réellement lu que null - null, c'est repartir de zéro.
    if (!string.IsNullOrEmpty(t)) {
        return t;
    }
    return null;
}

public static void sauvegarde_ecrire() {
    // With no current character (negative index), nothing is written.
    if (C_personnages.perso_courant < 0) {
        return;
    }
    string fichier = C_personnages.fichier_personnage(C_personnages.perso_courant);
    int qnum = 0;
    int qetat = 0;
    int qab = 0;
    // The three quest values come back through the ref arguments.
    C_pnj.pnj_etat(ref qnum, ref qetat, ref qab);
    StringBuilder sb = new StringBuilder();
    // The header line is what sauvegarde_valide looks for. "niveau" must come after a line break
    // so that it matches "\nniveau ". The "apparence_coiffure" key stores apparence.longueur.
    sb.Append(J.fmt("# Brocéliande - sauvegarde\r\n" + "version 2\r\n" + "niveau %d\r\nexperience %d\r\n" + "quete_numero %d\r\nquete_etat %d\r\nquete_abattus %d\r\n" + "fleches_tirees %d\r\ncibles_touchees %d\r\ndans_le_mille %d\r\nennemis_abattus %d\r\n" + "apparence_femme %d\r\napparence_peau %d\r\napparence_yeux %d\r\n" + "apparence_cheveux %d\r\napparence_coiffure %d\r\napparence_barbe %d\r\n", J.archer.niveau, J.archer.xp, qnum, qetat, qab, J.archer.tirs, J.archer.touches, J.archer.dans_le_mille, J.archer.abattus, C_archer.apparence.femme, C_archer.apparence.peau, C_archer.apparence.yeux, C_archer.apparence.cheveux, C_archer.apparence.longueur, C_archer.apparence.barbe));
    // sauvegarde_texte reads the name back up to the end of the line, so spaces inside the name
    // survive the round trip.
    sb.Append(J.fmt("classe %d\r\nnom %s\r\n", J.archer.classe, J.archer.nom));
    //  - un fichier sans la ligne "inventaire" est une sauvegarde antérieure au
    //    système d'objets : l'inventaire reste alors celui de départ.
    sb.Append(J.fmt("inventaire 1\r\nbourse %d\r\n", J.archer.deniers));
    int dnum = 0;
    int detat = 0;
    int dcompte = 0;
    C_dame.dame_etat(ref dnum, ref detat, ref dcompte);
    // "quetes_v 2" tells the loader that the Dame quest numbers are already in the current
    // numbering. A file lacking this key is read as version 1 and remapped.
    sb.Append(J.fmt("dame_numero %d\r\ndame_etat %d\r\ndame_compte %d\r\nquetes_v 2\r\n", dnum, detat, dcompte));
    // Each module appends its own lines. Its matching restore function receives the whole text at
    // load time and picks its keys from it.
    C_donneurs.donneurs_ecrire(sb);
    C_liens.liens_ecrire(sb);
    C_metiers.metiers_ecrire(sb);
    C_barre.barre_ecrire(sb);
    // Mort : point de départ ; en instance : position et cap de sortie vers le monde.
    v3 p = J.archer.pos;
    float cap = J.archer.cap;
    // A dead character is saved at the starting point, and one inside an instance at that
    // instance's exit into the world. The stored position is therefore always a spot in the world
    // map.
    if (J.archer.mort) {
        p = C_archer.archer_point_depart(ref cap);
    } else if (C_instance.en_instance) {
        p = C_instance.instance_sortie_monde(ref cap);
    }
    // des entiers (centièmes, millièmes) : aucune virgule décimale selon la culture
    sb.Append(J.fmt("pos_x %d\r\npos_z %d\r\ncap %d\r\n", (int) (p.x * 100f), (int) (p.z * 100f), (int) (cap * 1000f)));
    // The 12 equipment slots and 24 bag slots must match the loops in sauvegarde_charger_fichier.
    // The final "sacq_23" line is the validation marker.
    for (int e = 0; e < 12; e++) {
        sb.Append(J.fmt("porte_%d %d\r\n", e, C_objets.equipement[e]));
    }
    for (int c = 0; c < 24; c++) {
        sb.Append(J.fmt("sac_%d %d\r\nsacq_%d %d\r\n", c, C_objets.sac[c], c, C_objets.quantite[c]));
    }
    // The old file is read before it is overwritten. Copying it to the backup first means that if
    // the new write fails, the backup still holds the last valid state.
    string ancienne = J.plat_lire_fichier(fichier);
    // Un principal tronqué ne remplace jamais la copie sûre.
    if ((!string.IsNullOrEmpty(ancienne)) && C_sauvegarde.sauvegarde_valide(ancienne)) {
        J.plat_ecrire_fichier(C_sauvegarde.nom_secours(fichier), ancienne);
    }
    // A failed write is only logged; the caller gets no result.
    if (J.plat_ecrire_fichier(fichier, sb.ToString())) {
        J.journal("Partie sauvegardée (niveau %d).", J.archer.niveau);
    } else {
        J.journal("Impossible d'écrire la sauvegarde %s.", fichier);
    }
}

// Valeur entière d'une clé.
private static int valeur(string texte, string cle, int dflt) {
    // Private shorthand used throughout loading.
    return C_sauvegarde.sauvegarde_valeur(texte, cle, dflt);
}

/// <summary>
/// Only the start of each line is tested. The key must be followed by a space, so "porte_1" does
/// not match a "porte_10 …" line. The first matching line wins, and a null text returns the
/// default.
/// </summary>
public static int sauvegarde_valeur(string texte, string cle, int dflt) {
    if ((texte) == null) {
        return dflt;
    }
    int n = cle.Length;
    int i = 0;
    int tn = texte.Length;
    while (i < tn) {
        if ((string.CompareOrdinal(texte, i, cle, 0, n) == 0) && (i + n < tn) && (texte[i + n]) == ' ') {
            int p = i + n;
            // Extra spaces between key and value are skipped here, unlike in sauvegarde_texte.
            while ((p < tn) && ((texte[p]) == ' ')) {
                p++;
            }
            int sg = 1;
            int v = 0;
            int dec = 0;
            if ((p < tn) && ((texte[p]) == '-')) {
                sg = -1;
                p++;
            }
            // Reads at most 9 digits so the value always fits in an int, and any further digits
            // are ignored. For example, "-42" gives -42.
            while ((p < tn) && ((texte[p]) >= '0') && ((texte[p]) <= '9') && (dec < 9)) {
                v = (v * 10) + ((texte[p]) - '0');
                p++;
                dec++;
            }
            // A matched key with no digits, such as "- 5" or a word, returns the default at once
            // instead of looking at later lines.
            if (dec == 0) {
                return dflt;
            }
            return sg * v;
        }
        // Advances past the next '\n'. With CRLF endings the '\r' stays at the end of the line and
        // does not affect the next key test.
        while ((i < tn) && ((texte[i]) != '\n')) {
            i++;
        }
        if (i < tn) {
            i++;
        }
    }
    return dflt;
}

// Texte d'une clé, jusqu'à la fin de la ligne.
public static string sauvegarde_texte(string texte, string cle) {
    // A null text gives an empty string, which callers treat as absent.
    if ((texte) == null) {
        return "";
    }
    int n = cle.Length;
    int i = 0;
    int tn = texte.Length;
    while (i < tn) {
        if ((string.CompareOrdinal(texte, i, cle, 0, n) == 0) && (i + n < tn) && (texte[i + n]) == ' ') {
            // The value starts after exactly one space; any further spaces are kept. It stops
            // before '\r' or '\n', so a CRLF line yields no trailing '\r'.
            int p = i + n + 1;
            int d = p;
            while ((d < tn) && (texte[d]) != '\r' && (texte[d]) != '\n') {
                d++;
            }
            return texte.Substring(p, d - p);
        }
        while ((i < tn) && ((texte[i]) != '\n')) {
            i++;
        }
        if (i < tn) {
            i++;
        }
    }
    return "";
}

public static bool sauvegarde_charger() {
    // Returns false without a current character, in which case the game starts fresh.
    return (C_personnages.perso_courant >= 0) && C_sauvegarde.sauvegarde_charger_fichier(C_personnages.fichier_personnage(C_personnages.perso_courant));
}

// Lit une sauvegarde (v. sauvegarde_ecrire). `false` -> le jeu démarre neuf.
private static string sauvegarde_charger_fichier_t = "";
public static bool sauvegarde_charger_fichier(string FICHIER) {
    // The loaded text stays in this static field after the method returns.
    C_sauvegarde.sauvegarde_charger_fichier_t = C_sauvegarde.sauvegarde_lire(FICHIER);
    if ((C_sauvegarde.sauvegarde_charger_fichier_t) == null) {
        J.journal("Aucune sauvegarde : nouvelle partie.");
        return false;
    }
    // The game is reset before any key is read, so a missing key falls back to a new game's state
    // rather than to the previous character's.
    C_sauvegarde.jeu_remise_a_zero();
    // The class is clamped to 0..NB_CLASSES-1; if the key is absent, the class is CLASSE_ARCHER.
    J.archer.classe = J.MIN(J.MAX(C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "classe", C_archer.CLASSE_ARCHER), 0), C_archer.NB_CLASSES - 1);
    J.archer.nom = C_sauvegarde.sauvegarde_texte(C_sauvegarde.sauvegarde_charger_fichier_t, "nom");
    // An empty or missing name is replaced by the class name.
    if ((string.IsNullOrEmpty(J.archer.nom))) {
        J.archer.nom = J.tronquer(C_archer.nom_classe(J.archer.classe), 999);
    }
    // The level is set here and again after the equipment is restored.
    C_archer.archer_fixer_niveau(C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "niveau", 1), C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "experience", 0));
    C_pnj.pnj_restaurer(C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "quete_numero", 0), C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "quete_etat", 0), C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "quete_abattus", 0));
    // Negative statistics read from the file become 0.
    J.archer.tirs = J.MAX(0, C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "fleches_tirees", 0));
    J.archer.touches = J.MAX(0, C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "cibles_touchees", 0));
    J.archer.dans_le_mille = J.MAX(0, C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "dans_le_mille", 0));
    J.archer.abattus = J.MAX(0, C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "ennemis_abattus", 0));
    // Works on a clone so that the current appearance serves as the default for every absent key.
    Apparence ap = C_archer.apparence.Clone();
    ap.femme = C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "apparence_femme", ap.femme);
    ap.peau = C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "apparence_peau", ap.peau);
    ap.yeux = C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "apparence_yeux", ap.yeux);
    ap.cheveux = C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "apparence_cheveux", ap.cheveux);
    ap.longueur = C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "apparence_coiffure", ap.longueur);
    ap.barbe = C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "apparence_barbe", ap.barbe);
    // L'apparence sauvegardée n'est réappliquée que si elle diffère.
    if (!ap.Egale(C_archer.apparence)) {
        J.copie<Apparence>(C_archer.apparence, ap);
        C_archer.archer_appliquer_apparence();
    }
    // Une sauvegarde sans la ligne "inventaire" est l'ancien format :
    // l'inventaire reste alors celui de départ.
    if (C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "inventaire", 0) != 0) {
        // The starting inventory is emptied before the saved slots are filled; slots missing from
        // the file stay empty.
        C_objets.inventaire_vider();
        J.archer.deniers = J.MAX(0, C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "bourse", 0));
        for (int i = 0; i < 12; ++i) {
            int val = C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, J.fmt("porte_%d", i), 0);
            // l'emplacement est recontrôlé : un objet ne vient jamais
            // s'asseoir ailleurs que là où son type veut aller.
            DefObjet d = C_objets.objet(val);
            // A slot is kept only if the item exists and its type equals the type expected for
            // that slot; otherwise the slot stays empty.
            if (((d) != null) && d.type == C_objets.emplacement_type(i)) {
                C_objets.equipement[i] = val;
            }
        }
        for (int s = 0; s < 24; ++s) {
            int id = C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, J.fmt("sac_%d", s), 0);
            if (((C_objets.objet(id)) != null)) {
                C_objets.sac[s] = id;
                // pas de quantité (ancien format) : 1.
                C_objets.quantite[s] = C_objets.objet_empilable(id) ? J.MIN(J.MAX(C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, J.fmt("sacq_%d", s), 1), 1), 20) : 1;
            }
        }
    }
    // Recomputes whatever depends on the equipment before the level is set again.
    C_archer.archer_maj_equipement();
    // Le niveau sauvegardé a le dernier mot, une fois l'équipement remis.
    C_archer.archer_fixer_niveau(C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "niveau", 1), C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "experience", 0));
    // Les sauvegardes antérieures à "quetes_v 2" renumérotent les quêtes de la Dame.
    int qnum = C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "dame_numero", 0);
    int qetat = C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "dame_etat", 0);
    int qab = C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "dame_compte", 0);
    // Old numbering mapping: quests 2 and 3 become quest 2, restarted at state 0. Quest 4 becomes
    // quest 2 with its state and count kept. Quest 5 and above become quest 3 at state 3 with
    // count 0. Quests 0 and 1 are left unchanged.
    if (C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "quetes_v", 1) < 2) {
        if ((qnum == 2) || (qnum == 3)) {
            qnum = 2;
            qetat = 0;
            qab = 0;
        } else if ((qnum == 4)) {
            qnum = 2;
        } else if ((qnum >= 5)) {
            qnum = 3;
            qetat = 3;
            qab = 0;
        }
    }
    C_dame.dame_restaurer(qnum, qetat, qab);
    // Each module reads its own keys from the full text.
    C_donneurs.donneurs_restaurer(C_sauvegarde.sauvegarde_charger_fichier_t);
    C_metiers.metiers_restaurer(C_sauvegarde.sauvegarde_charger_fichier_t);
    C_barre.barre_restaurer(C_sauvegarde.sauvegarde_charger_fichier_t);
    C_liens.liens_restaurer(C_sauvegarde.sauvegarde_charger_fichier_t);
    // -999999999 marks an absent key. Both coordinates must be present, otherwise the character
    // stays where jeu_remise_a_zero put it.
    int px = C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "pos_x", -999999999);
    int pz = C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "pos_z", -999999999);
    if ((px != -999999999) && (pz != -999999999)) {
        // The stored hundredths are turned back into world units, so 123456 becomes 1234.56, and
        // the point is then passed through monde_limiter.
        v3 ep = C_monde.monde_limiter(J.V3(px / 100f, 0f, pz / 100f), 1f);
        // Au-delà de x = 950, le personnage retombe sur le point de départ.
        if ((px / 100f > 950f)) {
            float tmp_cap = 0f;
            ep = C_archer.archer_point_depart(ref tmp_cap);
        }
        // The height is taken from the terrain at the final x and z.
        ep.y = C_monde.hauteur(ep.x, ep.z);
        // The heading is stored in thousandths and becomes 0 if the key is absent.
        C_archer.archer_teleporter(ep, C_sauvegarde.valeur(C_sauvegarde.sauvegarde_charger_fichier_t, "cap", 0) / 1000f);
    }
    J.journal("Sauvegarde chargée : niveau %d.", J.archer.niveau);
    return true;
}

// Remet la partie à plat : druide, métiers, barre, fenêtres, position,
// inventaire de départ, PNJ, dame, donneurs et liens.
public static void jeu_remise_a_zero() {
    C_druide.druide_reinitialiser();
    J.archer.mana = 1000f;
    C_metiers.metiers_restaurer(null);
    C_barre.barre_restaurer(null);
    // The basculer calls toggle, so each one is made only when its window is open; calling one on
    // a closed window would open it.
    if (C_grimoire.grimoire_ouvert) {
        C_grimoire.grimoire_basculer();
    }
    if (C_carte.grande_carte_ouverte) {
        C_carte.grande_carte_basculer();
    }
    if (C_fiche.fiche_ouverte) {
        C_fiche.fiche_basculer();
    }
    C_marchand.marchand_fermer();
    C_butin.butin_fermer();
    if (C_hud.dialogue_ouvert) {
        C_hud.hud_fermer_dialogue();
    }
    // The instance is left before archer_replacer places the character.
    if (C_instance.en_instance) {
        // Retombée au village - le chargement qui suit y téléporte s'il y a
        // mieux à faire.
        C_instance.instance_sortir();
    }
    C_archer.archer_replacer();
    // L'état visuel et de combat de la fiche recommence vierge.
    J.archer.eclat = 0f;
    C_hud.hud_annoncer("", 0f);
    J.archer.rage = 0f;
    J.archer.attaque = 0f;
    J.archer.combo = 0;
    J.archer.charge_t = 0f;
    J.archer.tourbillon = 0f;
    J.archer.combo_fenetre = 0f;
    // The starting inventory and empty purse come before archer_maj_equipement, so the equipment
    // state is rebuilt from them before the level is reset.
    C_objets.inventaire_depart();
    J.archer.deniers = 0;
    C_archer.archer_maj_equipement();
    C_archer.archer_fixer_niveau(1, 0);
    J.archer.tirs = J.archer.touches = J.archer.dans_le_mille = J.archer.abattus = 0;
    // Zero values or a null text restore each module to its initial state.
    C_pnj.pnj_restaurer(0, 0, 0);
    C_dame.dame_restaurer(0, 0, 0);
    C_donneurs.donneurs_restaurer(null);
    C_liens.liens_restaurer(null);
}

// Remise à zéro d'une fiche déjà en jeu, puis sauvegarde.
public static void jeu_reinitialiser() {
    // A shorter reset than jeu_remise_a_zero. It leaves the druid, mana, trades, action bar,
    // spellbook, map, dialogue and combat fields untouched, then saves.
    if (C_fiche.fiche_ouverte) {
        C_fiche.fiche_basculer();
    }
    C_marchand.marchand_fermer();
    C_butin.butin_fermer();
    if (C_instance.en_instance) {
        C_instance.instance_sortir();
    }
    C_archer.archer_replacer();
    J.archer.eclat = 0f;
    C_hud.hud_annoncer("", 0f);
    C_objets.inventaire_depart();
    C_archer.archer_maj_equipement();
    J.archer.deniers = 0;
    C_archer.archer_fixer_niveau(1, 0);
    J.archer.tirs = J.archer.touches = J.archer.dans_le_mille = J.archer.abattus = 0;
    C_pnj.pnj_restaurer(0, 0, 0);
    C_dame.dame_restaurer(0, 0, 0);
    // les donneurs reviennent eux aussi à leur première quête.
    C_donneurs.donneurs_restaurer(null);
    C_liens.liens_restaurer(null);
    // The file that existed before the reset, if valid, becomes the backup here. The next save
    // will overwrite that backup with the reset file.
    C_sauvegarde.sauvegarde_ecrire();
}
} // end of C_sauvegarde

/// <summary>
/// Shape factors, colours, materials and per-arm values for a character body. Each array holds two
/// entries, one per side.
/// </summary>
public class Silhouette {
    // forme
    public float femme;
    public float corpulence;
    public float ampleur;
    // couleurs
    public v3 peau;
    public v3 poil;
    public v3 iris;
    public int barbe;
    public float cheveux_long;
    // matières
    public Materiau robe;
    public Materiau manches;
    public Materiau ceinture;
    public Materiau cape;
    public Materiau chaussures;
    public Materiau gants;
    public float cape_longueur;
    public float manche_evasee;
    public v3[] epaule = new v3[2];
    public v3[] coude = new v3[2];
    public float[] serre = new float[2];
    public float[] tourne = new float[2];

    /// <summary>
    /// The four arrays are duplicated so that changing an element in the clone leaves the
    /// original's arrays unchanged. All other fields are copied as MemberwiseClone copies them.
    /// </summary>
    public Silhouette Clone() {
        Silhouette a = (Silhouette) this.MemberwiseClone();
        a.epaule = (v3[]) this.epaule.Clone();
        a.coude = (v3[]) this.coude.Clone();
        a.serre = (float[]) this.serre.Clone();
        a.tourne = (float[]) this.tourne.Clone();
        return a;
    }
}

/// <summary>
/// Integer indices for the parts of a body, with two entries for each paired limb and a Visage
/// created with each instance.
/// </summary>
public class SilhouetteNoeuds {
    public int racine;
    public int buste;
    public int tete;
    public int cheveux;
    public int cape;
    public int[] epaule = new int[2];
    public int[] coude = new int[2];
    public int[] main = new int[2];
    public Visage visage = new Visage();
}
