// prg_personnages.cs -- C_personnages (port de src/jeu/prg_personnages.c).
// Liste des personnages, menu principal.
using System; using System.Collections.Generic;
using static J;
using static C_hud; using static C_objets; using static C_archer;
using static C_creation; using static C_sauvegarde; using static C_reseau;

public static class C_personnages {
// prg_personnages.c -- les personnages de l avatar : jusqu a huit
// personnages d un meme compte, chacun avec sa propre quete, son equipement
// et son niveau. Une seule partie se joue a la fois ;
// les autres personnages restent enregistres a cote.
//
// Fiche d un personnage : sa classe, son niveau (lecture rapide, sans
// charger toute la partie) et son apparence.
public class Fiche
{
    public string nom = "";
    public bool  existe;
    public int    classe;
    public int    niveau;
    public int    femme;

    /// <summary>
    /// A Fiche counts as true whenever it is not null, whatever existe holds.
    /// </summary>
    public static implicit operator bool(Fiche x) { return x != null; }

    public Fiche() { }

    public Fiche(bool p_existe = false, string p_nom = null, int p_classe = 0, int p_niveau = 0, int p_femme = 0)
    {
        existe = p_existe;
        if (p_nom != null) nom = p_nom;
        classe = p_classe;
        niveau = p_niveau;
        femme  = p_femme;
    }

    public Fiche Clone() { return (Fiche)MemberwiseClone(); }
}

// Rectangle d ecran (boutons, lignes de la liste, champ de saisie).
public class Zone
{
    public float x;
    public float y;
    public float l;
    public float h;

    public static implicit operator bool(Zone z) { return z != null; }

    public Zone() { }

    public Zone(float p_x = 0f, float p_y = 0f, float p_l = 0f, float p_h = 0f)
    {
        x = p_x;
        y = p_y;
        l = p_l;
        h = p_h;
    }

    public Zone Clone() { return (Zone)MemberwiseClone(); }
}

static Fiche[] fiches = nouveaux<Fiche>(MAX_PERSONNAGES);
static uint graine_globale = 12345u;
static Apparence nouveau_DEFAUT = new Apparence(0, 5, 0, 0, 3, 4);

/// <summary>
/// Only the low 24 bits are kept, and they are divided by 2^24, so the result lies in [0, 1). For
/// example, 0xFFFFFF gives 16777215 / 16777216, just under 1.
/// </summary>
static float hasard()                 { return (float)(J.hasard_u32(ref graine_globale) & 0xFFFFFFu) / 16777216.0f; }
static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }

public static bool liste_ouverte = false;
public static int   perso_courant = -1;       // fiche actuellement entrée
static int    choisi = -1;              // fiche sélectionnée dans la liste
static bool liste_confirmer = false;     // demande de confirmation de suppression
static float dernier_clic = -1.0f;       // double clic = entrer
static int    dernier_choix = -1;
static bool liste_tourne = false;
static int    souris_prec;
static float E;

static bool zone_survol(Zone z)
{
    return J.plat.souris_x >= z.x && J.plat.souris_x < z.x + z.l
        && J.plat.souris_y >= z.y && J.plat.souris_y < z.y + z.h;
}

static bool bouton_menu(Zone z, string t, bool actif)
{
    bool sur = actif && zone_survol(z);
    J.ui_cadre(z.x, z.y, z.l, z.h,
        sur ? J.C4(0.22f, 0.28f, 0.18f, 1) : J.C4(0.12f, 0.17f, 0.13f, actif ? 1 : 0.5f),
        J.C4(0.83f, 0.68f, 0.24f, actif ? 0.8f : 0.3f), J.maxf(1, E));
    J.ui_texte_centre(z.x + z.l / 2, z.y + (z.h - 18 * E * 1.2f) / 2, t, 18 * E,
                   actif ? (sur ? J.PARCHEMIN : J.OR_) : J.PARCHEMIN_PALE, 0);
    return sur && J.clic(0);
}

const string ANCIEN_FICHIER = "broceliande-sauvegarde.txt";

/// <summary>
/// The slot index is 0-based, while the file number starts at 1. Slot 0 is broceliande-perso-1.txt.
/// </summary>
public static string fichier_personnage(int i) { return J.fmt("broceliande-perso-%d.txt", i + 1); }

static void lire_fiches()
{
    for (int i = 0; i < MAX_PERSONNAGES; i++)
    {
        Fiche f = fiches[i];
        // The fiche is cleared first, so a missing file leaves existe false.
        J.raz(f);
        string texte = sauvegarde_lire(fichier_personnage(i));
        if (texte == null) continue;
        f.existe = true;
        // The class is clamped to 0 .. NB_CLASSES - 1. A missing key gives CLASSE_ARCHER.
        f.classe = J.MIN(J.MAX(sauvegarde_valeur(texte, "classe", CLASSE_ARCHER), 0), NB_CLASSES - 1);
        f.niveau = sauvegarde_valeur(texte, "niveau", 1);
        f.femme  = sauvegarde_valeur(texte, "apparence_femme", 0);
        f.nom    = sauvegarde_texte(texte, "nom");
        // A character with no saved name shows its class name instead.
        if (string.IsNullOrEmpty(f.nom)) f.nom = J.tronquer(nom_classe(f.classe), 999);
    }
}

public static int personnages_nombre()
{
    int n = 0;
    for (int i = 0; i < MAX_PERSONNAGES; i++) if (fiches[i].existe) n++;
    return n;
}

// Charge le personnage i dans l avatar (appariements visuels remis a jour).
static void charger(int i)
{
    // Loading the slot that is already current does nothing. Callers that need a fresh load must
    // set perso_courant to -1 first.
    if (i == perso_courant) return;
    perso_courant = i;
    sauvegarde_charger_fichier(fichier_personnage(i));
    // This sets the preview heading for the menu. entrer replaces it with the camera yaw.
    J.archer.cap = 0.40f;
}

static void premier_existant()
{
    if (choisi >= 0 && choisi < MAX_PERSONNAGES && fiches[choisi].existe) return;
    choisi = -1;
    for (int i = 0; i < MAX_PERSONNAGES; i++)
        if (fiches[i].existe) { choisi = i; return; }
}

// Premier demarrage : si une ancienne sauvegarde unique existe, elle devient
// le personnage 1 (avec sa seule classe de l epoque : l archer).
public static void personnages_demarrer()
{
    lire_fiches();
    if (personnages_nombre() == 0)
    {
        string ancien = J.plat_lire_fichier(ANCIEN_FICHIER);
        if (!string.IsNullOrEmpty(ancien))
        {
            // An old save with no classe key gets lines appended that make it class 0 named
            // Archer.
            if (sauvegarde_valeur(ancien, "classe", -1) < 0) ancien += "classe 0\r\nnom Archer\r\n";
            // If the write fails, the list stays empty and the creation screen opens below.
            if (J.plat_ecrire_fichier(fichier_personnage(0), ancien)) J.journal("Ancienne sauvegarde reprise comme premier personnage.");
            lire_fiches();
        }
    }
    // personnages_ouvrir checks this through premier_existant, so 0 is only a starting guess.
    choisi = 0;
    if (personnages_nombre() > 0) personnages_ouvrir();
    else
    {
        // Premier lancement, aucun personnage : remise à zéro = vierge.
        perso_courant = -1;
        jeu_remise_a_zero();
        creation_ouvrir(true);
    }
}

// Ouvre la liste des personnages.
public static void personnages_ouvrir()
{
    lire_fiches();
    // The loaded character stays selected when the list reopens.
    if (perso_courant >= 0 && fiches[perso_courant].existe) choisi = perso_courant;
    premier_existant();
    // With no character left, the game goes straight to the creation screen on a reset world.
    if (choisi < 0) { perso_courant = -1; jeu_remise_a_zero(); creation_ouvrir(true); return; }
    liste_ouverte = true;
    liste_confirmer = false;
    C_hud.accueil_visible = false;
    if (C_hud.dialogue_ouvert) C_hud.hud_fermer_dialogue();
    C_hud.hud_invite(false, ""); // pas d'invite derrière le menu
    charger(choisi);
    J.plat_capturer_souris(false);
}

static void entrer()
{
    if (choisi < 0 || !fiches[choisi].existe) return;
    charger(choisi);
    // charger may be a no-op here, so the heading is set in every case.
    J.archer.cap = J.archer.cam_lacet;
    liste_ouverte = false;
    J.plat_capturer_souris(true);
    C_hud.hud_annoncer(J.fmt("Bienvenue à Brocéliande, %s", J.archer.nom), 2.5f);
}

static void en_ligne()
{
    if (choisi < 0 || !fiches[choisi].existe) return;
    entrer();
    // The chosen character is entered locally first, then the connection uses the typed address.
    reseau_connecter(serveur);
}

// Champ de saisie de l adresse du serveur (clic pour l activer).
static string serveur = "";
static bool champ_actif = false;
static void champ_serveur(float x, float y, float l)
{
    // The field is filled from reseau_adresse only while it is empty, so typed text is kept.
    if (serveur.Length == 0) serveur = J.tronquer(reseau_adresse(), 999);
    J.ui_texte(x, y + 8 * E, "Serveur", 16 * E, J.PARCHEMIN_PALE, 0);
    float fx = x + 90 * E, fl = l - 90 * E, fh = 36 * E;
    Zone z = new Zone(fx, y, fl, fh);
    // Any click sets focus. A click inside the field activates it, and a click elsewhere
    // deactivates it.
    if (J.clic(0)) champ_actif = zone_survol(z);
    J.ui_cadre(fx, y, fl, fh, J.C4(0.03f, 0.04f, 0.03f, 1), champ_actif ? J.PARCHEMIN : J.C4(0.83f, 0.68f, 0.24f, 0.6f), J.maxf(1, champ_actif ? 2 * E : E));
    if (champ_actif)
    {
        for (int i = 0; i < J.plat.nb_saisie; i++)
        {
            char c = J.plat.saisie[i];
            bool accepte = (c >= '0' && c <= '9') || (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || c == '.' || c == ':' || c == '-';
            // Only digits, ASCII letters, '.', ':' and '-' are kept, up to 63 characters.
            if (accepte && serveur.Length < 63) serveur = serveur + c;
        }
        if (J.touche_appuyee(14) && serveur.Length > 0) serveur = serveur.Substring(0, serveur.Length - 1);
    }
    float larg = J.ui_texte(fx + 10 * E, y + 8 * E, serveur, 17 * E, J.PARCHEMIN, 0);
    // The cursor blinks, shown for half a second and then hidden for half a second.
    if (champ_actif && ((int)(J.temps_jeu * 2.0)) % 2 == 0) J.ui_rect(fx + 12 * E + larg, y + 7 * E, J.maxf(1, 2 * E), 22 * E, J.PARCHEMIN);
    string st = reseau_statut();
    J.ui_texte(x, y + fh + 6 * E, st.Length > 0 ? st : "Adresse donnée par le serveur (127.0.0.1 sur ce PC).", 13 * E, st.Length > 0 ? J.C4(1, 0.7f, 0.4f, 1) : J.PARCHEMIN_PALE, 0);
}

// Nouveau personnage : fiche vide + écran de création.
static void nouveau()
{
    int libre = -1;
    // The first free slot is used. The button already disables itself when the list is full, and
    // this check covers other callers.
    for (int i = 0; i < MAX_PERSONNAGES; i++) if (!fiches[i].existe) { libre = i; break; }
    if (libre < 0) { C_hud.hud_annoncer("La liste est pleine : supprimez d'abord un personnage.", 2.0f); return; }
    liste_ouverte = false;
    perso_courant = -1;       // pas de personnage ecrit tant qu il n existe pas
    jeu_remise_a_zero();      // monde neuf derriere l écran de création
    J.copie(C_archer.apparence, nouveau_DEFAUT); // proposition par défaut : archère vierge
    // Equipement de depart d une archere vierge (pas de costume...).
    archer_appliquer_apparence();
    J.archer.classe = CLASSE_ARCHER;
    archer_maj_equipement();
    J.archer.pv = J.archer.pv_max;
    creation_ouvrir(true);
}

// La création est confirmée : l archere a son nom et son apparence, le monde
// neuf attend en arriere-plan. Le personnage s ecrit des maintenant.
public static void personnage_cree()
{
    lire_fiches();
    // lire_fiches runs first so the scan sees the files as they are on disk. It runs again after
    // the write so the list shows the new character.
    int libre = 0;
    for (int i = 0; i < MAX_PERSONNAGES; i++) if (!fiches[i].existe) { libre = i; break; }
    // perso_courant and choisi are set before sauvegarde_ecrire runs.
    perso_courant = choisi = libre;
    C_sauvegarde.sauvegarde_ecrire();
    lire_fiches();
    J.plat_capturer_souris(true);
    C_hud.hud_annoncer(J.fmt("Bienvenue à Brocéliande, %s", J.archer.nom), 2.5f);
}

// Création annulée : retour au menu (monde remis à zéro si rien d autre n existe).
public static void personnage_creation_annulee()
{
    lire_fiches();
    if (personnages_nombre() > 0)
    {
        perso_courant = -1;
        personnages_ouvrir();
    }
    else creation_ouvrir(true);
}

static void supprimer()
{
    if (choisi < 0 || !fiches[choisi].existe) return;
    // Both the file and its nom_secours copy are emptied rather than removed.
    J.plat_ecrire_fichier(fichier_personnage(choisi), "");
    J.plat_ecrire_fichier(nom_secours(fichier_personnage(choisi)), "");
    J.journal("Personnage supprimé : %s.", fiches[choisi].nom);
    // Without this, perso_courant would keep pointing at the deleted slot, and charger would skip
    // loading if that index were chosen again.
    if (choisi == perso_courant) perso_courant = -1;
    lire_fiches();
    liste_confirmer = false;
    premier_existant();
    // Deleting the last character closes the list and opens creation.
    if (choisi < 0) { perso_courant = -1; liste_ouverte = false; jeu_remise_a_zero(); creation_ouvrir(true); return; }
    charger(choisi);
    J.plat_capturer_souris(false);
}

// La liste des personnages : un panneau à gauche, l avatar qui tourne à
// droite.
public static void personnages_dessiner()
{
    if (!liste_ouverte) return;
    float L = J.plat.largeur, H = J.plat.hauteur;
    // Sizes scale with window height relative to 1080. At H = 720, E is about 0.667, and 18 * E is
    // 12.
    E = H / 1080.0f;
    // The mouse is released on every frame while the list is shown.
    if (J.plat.souris_capturee) J.plat_capturer_souris(false);

    // Voile sur la moitié gauche, pour lire le panneau (l'avatar tourne à droite).
    J.ui_rect(0, 0, L * 0.42f, H, J.C4(0.03f, 0.05f, 0.04f, 0.35f));

    float pw = 470 * E, pad = 26 * E;
    // The panel is centred vertically.
    float ph = 920 * E, px = 70 * E, py = (H - ph) / 2;
    J.ui_cadre(px, py, pw, ph, J.C4(0.07f, 0.1f, 0.08f, 0.93f), J.OR_, 2 * E);
    float cx = px + pad, cw = pw - 2 * pad;
    float cy = py + pad;
    J.ui_texte(cx, cy, "Vos personnages", 30 * E, J.OR_, 1);
    cy += 30 * E * 1.35f;
    J.ui_texte(cx, cy, J.fmt("%d / %d  ·  choisissez qui jouer", personnages_nombre(), MAX_PERSONNAGES), 15 * E, J.PARCHEMIN_PALE, 0);
    cy += 36 * E;

    // La liste des huit emplacements.
    float ligne = 62 * E;
    for (int i = 0; i < MAX_PERSONNAGES; i++)
    {
        Fiche f = fiches[i];
        if (!f.existe) continue;
        Zone z = new Zone(cx, cy, cw, ligne - 6 * E);
        bool sel = (i == choisi);
        bool sur = zone_survol(z);
        J.ui_cadre(z.x, z.y, z.l, z.h,
            sel ? J.C4(0.20f, 0.26f, 0.15f, 1) : (sur ? J.C4(0.13f, 0.18f, 0.13f, 1) : J.C4(0.09f, 0.12f, 0.10f, 1)),
            sel ? J.OR_ : J.C4(0.83f, 0.68f, 0.24f, 0.3f), J.maxf(1, sel ? 2 * E : E));
        // Picto de classe (fonte pictos.txt, dessinée comme le reste de l'interface).
        dessiner_picto(f.classe == CLASSE_GUERRIER ? 17 : f.classe == CLASSE_DRUIDE ? 23 : 14,
                       z.x + 8 * E, z.y + 8 * E, z.h - 16 * E,
                       f.classe == CLASSE_GUERRIER ? J.RVB(0.75f, 0.78f, 0.85f) : f.classe == CLASSE_DRUIDE ? J.RVB(0.55f, 0.40f, 0.25f) : J.RVB(0.95f, 0.75f, 0.30f),
                       f.classe == CLASSE_DRUIDE ? J.RVB(0.45f, 1.00f, 0.60f) : J.RVB(1.00f, 0.9f, 0.5f), 1f);
        J.ui_texte(z.x + z.h + 4 * E, z.y + 6 * E, f.nom, 21 * E, sel ? J.PARCHEMIN : J.OR_, 1);
        J.ui_texte(z.x + z.h + 4 * E, z.y + 6 * E + 21 * E * 1.3f,
                      J.fmt("%s  ·  niveau %d", nom_classe(f.classe), f.niveau), 14 * E, J.PARCHEMIN_PALE, 0);
        if (sur && J.clic(0))
        {
            // This is computed before dernier_choix and dernier_clic are updated, so one click
            // never counts as a double click. Two clicks on the same row less than 0.40 s apart
            // enter the game.
            bool double_clic = (dernier_choix == i && (float)J.temps_jeu - dernier_clic < 0.40f);
            choisi = i;
            liste_confirmer = false;
            charger(i);
            J.plat_capturer_souris(false);
            dernier_choix = i; dernier_clic = (float)J.temps_jeu;
            // entrer closes the list, so the rest of the frame is skipped.
            if (double_clic) { entrer(); return; }
        }
        cy += ligne;
    }

    // Flèches haut/bas : parcourir la liste sans souris.
    if (J.touche_appuyee(208) || J.touche_appuyee(200))
    {
        // If both keys are down, key 208 takes priority.
        int dir = J.touche_appuyee(208) ? 1 : -1;
        for (int n = 1; n < MAX_PERSONNAGES; n++)
        {
            // C# % keeps the sign of the left operand, so MAX_PERSONNAGES is added before the
            // second modulo. With eight slots, choisi 0 and dir -1 give (-1 % 8 + 8) % 8 = 7. n
            // runs from 1 to MAX_PERSONNAGES - 1, so the current slot itself is never tested.
            int k = ((choisi + dir * n) % MAX_PERSONNAGES + MAX_PERSONNAGES) % MAX_PERSONNAGES;
            if (fiches[k].existe) { choisi = k; charger(k); J.plat_capturer_souris(false); break; }
        }
    }

    // Boutons d'action.
    float bh = 46 * E, larg_bouton = cw, by = py + ph - pad - bh;
    float demi_larg = (larg_bouton - 16 * E) / 2;

    if (liste_confirmer)
    {
        J.ui_paragraphe(cx, by - 3 * bh, larg_bouton, J.fmt("Supprimer définitivement %s ? Son équipement, ses quêtes et son niveau seront perdus.", fiches[choisi].nom), 15 * E, J.PARCHEMIN, 0, 1.3f);
        // supprimer can close the list, so drawing stops here.
        if (bouton_menu(new Zone(cx, by - bh - 12 * E, demi_larg, bh), "Oui, supprimer", true)) { supprimer(); return; }
        if (bouton_menu(new Zone(cx + demi_larg + 16 * E, by - bh - 12 * E, demi_larg, bh), "Annuler", true) || J.touche_appuyee(1)) liste_confirmer = false;
    }
    else
    {
        // The server field sits 76 * E above the create button.
        champ_serveur(cx, by - 2 * bh - 24 * E - 76 * E, larg_bouton);
        if (bouton_menu(new Zone(cx, by - 2 * bh - 24 * E, larg_bouton, bh), "Créer un nouveau personnage", personnages_nombre() < MAX_PERSONNAGES)) { nouveau(); return; }
        if (bouton_menu(new Zone(cx, by - bh - 12 * E, demi_larg, bh), "Supprimer", choisi >= 0)) liste_confirmer = true;
        if (bouton_menu(new Zone(cx + demi_larg + 16 * E, by - bh - 12 * E, demi_larg, bh), "Quitter le jeu", true)) { J.plat.quitter = true; return; }
    }
    // Key 28 plays solo only while the server field is inactive. When the field is active, the
    // next line takes it for online play.
    if (bouton_menu(new Zone(cx, by, demi_larg, bh), "Jouer seul", choisi >= 0 && !liste_confirmer) || (J.touche_appuyee(28) && !liste_confirmer && !champ_actif)) { entrer(); return; }
    if (bouton_menu(new Zone(cx + demi_larg + 16 * E, by, demi_larg, bh), "Jouer en ligne", choisi >= 0 && !liste_confirmer) || (J.touche_appuyee(28) && champ_actif)) { en_ligne(); return; }

    // Rotation de l aperçu : clic-glisser dans la moitié droite.
    bool zone_avatar = J.plat.souris_x > px + pw + 10 * E;
    // A drag has to start to the right of the panel, but it goes on until button 0 is released.
    // Every 100 px of horizontal movement adds 1.2 to cap.
    if (J.clic(0) && zone_avatar) { liste_tourne = true; souris_prec = J.plat.souris_x; }
    if (!J.plat.bouton[0]) liste_tourne = false;
    if (liste_tourne) { J.archer.cap += (J.plat.souris_x - souris_prec) * 0.012f; souris_prec = J.plat.souris_x; }

    if (choisi >= 0)
    {
        float vx = L * 0.66f, vy = H - 120 * E;
        J.ui_texte_centre(vx, vy, J.archer.nom, 34 * E, J.OR_, 1);
        J.ui_texte_centre(vx, vy + 34 * E * 1.3f, J.fmt("%s de la Table ronde  ·  niveau %d", nom_classe(J.archer.classe), J.archer.niveau), 17 * E, J.PARCHEMIN_PALE, 0);
    }
}
// --- Utilitaires de test (simulateur) ---
public static void test_personnages_choisir(int i) { if (i >= 0 && i < MAX_PERSONNAGES && fiches[i].existe) { choisi = i; charger(i); } }
public static void test_personnages_entrer() { entrer(); }
public static void test_personnages_en_ligne(string adresse) { serveur = J.tronquer(adresse, 999); en_ligne(); }
public static void test_personnages_nouveau() { nouveau(); }
public static void test_personnages_supprimer() { supprimer(); }
} // C_personnages
