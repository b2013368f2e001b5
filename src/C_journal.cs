/*
 * Implements the quest journal window. journal_basculer opens or closes it and settles mouse
 * capture. journal_dessiner draws it each time it is called: a clickable list of the visible
 * quests among the 54 slots that C_hud.hud_suivi returns, plus the details and map of the selected
 * one. The selection lives in choisie, so it survives between calls and is repaired whenever that
 * quest stops being visible.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using InputSystem = UnityEngine.InputSystem;

public static class C_journal {

public static bool journal_ouvert = false;

static uint graine_globale = 12345;
/// <summary>
/// Keeps the low 24 bits of the next value from graine_globale and divides by 2^24, giving [0, 1):
/// 0xFFFFFF gives 16777215/16777216, just under 1.
/// </summary>
static float hasard() { return (float)(J.hasard_u32(ref graine_globale) & 0xFFFFFF) / 16777216f; }
/// <summary>
/// Maps hasard() linearly into [a, b).
/// </summary>
static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }
// Le lieu sur la carte, par espèce.
public static v3 lieu_espece(int espece) {
    // Any species not listed falls to the default location.
    switch (espece) {
        case C_ennemis.SANGLIER: return J.V3(350, 0, 140);
        case C_ennemis.GOBELIN: return J.V3(160, 0, 124);
        case C_ennemis.LOUP_GRIS: return J.V3(208, 0, -156);
        case C_ennemis.BRIGAND: return J.V3(-224, 0, -104);
        case C_ennemis.OURS: return J.V3(-165, 0, -715);
        case C_ennemis.CHEVALIER: return J.V3(170, 0, -835);
        default: return J.V3(48, 0, 322);
    }
}
public static void journal_basculer() {
    journal_ouvert = !journal_ouvert;
    // Clears the pressed flags and copies the current key state into the previous one, so the
    // press that toggled the journal is not seen again as a new press.
    J.plat.frappe[J.TJ(11)] = false; J.plat.frappe[1] = false;
    J.plat.touche_avant[J.TJ(11)] = J.plat.touche[J.TJ(11)];
    J.plat.touche_avant[1] = J.plat.touche[1];
    // The mouse is captured again only when the journal has just closed and the sheet, loot and
    // merchant panels are all closed too.
    J.plat_capturer_souris(!journal_ouvert && !C_fiche.fiche_ouverte && !C_butin.butin_ouvert() && !C_marchand.marchand_ouvert());
    C_hud.hud_invite(false, "");
}
// Un bouton cliquable de la fenêtre journal.
public class ZoneJ { public float x, y, l, h; public static implicit operator bool(ZoneJ x) { return x != null; } public ZoneJ() { } public ZoneJ(float p_x = 0, float p_y = 0, float p_l = 0, float p_h = 0) { x = p_x; y = p_y; l = p_l; h = p_h; } public ZoneJ Clone() { return (ZoneJ)MemberwiseClone(); } }
/// <summary>
/// Half-open test: the right and bottom edges are outside the zone.
/// </summary>
static bool dans_j(ZoneJ z) { return J.plat.souris_x >= z.x && J.plat.souris_x < z.x + z.l && J.plat.souris_y >= z.y && J.plat.souris_y < z.y + z.h; }
static Coul4 OR_J = J.C4(.95f, .78f, .35f, 1), PARCH = J.C4(.92f, .87f, .76f, 1), GRIS = J.C4(.65f, .62f, .56f, 1);
// Coordonnées de texture de la carte de quête.
static readonly float[] carte_quete_uv = new float[] { 1f, 1f, 0f, 1f, 0f, 0f, 1f, 0f };

/// <summary>
/// -1 means no selection; it is reset to the first visible quest whenever the held index is no
/// longer visible.
/// </summary>
static int choisie = -1;                          // la quête affichée à droite

// Carte de la quête : le terrain et, sur lui, « ! » là où il faut aller,
// « ? » là où la rendre, et la position du joueur.
static void carte_quete(float x, float y, float c, SuiviQuete q, float E) {
    J.ui_cadre(x - 3 * E, y - 3 * E, c + 6 * E, c + 6 * E, J.C4(.05f, .07f, .06f, 1), J.C4(.83f, .68f, .24f, .7f), J.maxf(1, 2 * E));
    J.ui_carte(x, y, c, c, carte_quete_uv);
    float temps = (float)J.temps_jeu;
    if (q != null) {
        // Projects world x/z onto a map covering 5900 units with both axes inverted; world x =
        // 2950 lands on the left edge and z = 520 on the top. For q.ou.x = 350 and c = 300: (2950
        // - 350) / 5900 * 300 ≈ 132 px.
        float ecran_x = x + (2950f - q.ou.x) / 5900f * c, ecran_y = y + (520f - q.ou.z) / 5900f * c;
        // The marker's half-size swings between 6.5·E and 11.5·E.
        float pouls = (9f + 2.5f * J.sinf_(temps * 4f)) * E;
        J.ui_cadre(ecran_x - pouls, ecran_y - pouls, 2 * pouls, 2 * pouls, J.C4(0, 0, 0, 0), J.C4(1, .8f, .2f, .95f), J.maxf(1, 2.5f * E));
        J.ui_texte_centre(ecran_x, ecran_y - 13 * E, q.accompli ? "?" : "!", 22f * E, J.C4(1, .85f, .2f, 1f), 1);
    }
    // Inside an instance the player marker is pinned to a fixed map point instead of the archer's
    // position.
    v3 moi = C_instance.en_instance ? J.V3(48, 0, 328) : J.archer.pos;
    float points_x = x + (2950f - moi.x) / 5900f * c, points_y = y + (520f - moi.z) / 5900f * c;
    J.ui_rect(points_x - 5 * E, points_y - 5 * E, 10 * E, 10 * E, J.C4(0, 0, 0, .85f));
    J.ui_rect(points_x - 4 * E, points_y - 4 * E, 8 * E, 8 * E, J.C4(.35f, .65f, 1, 1));
    J.ui_texte_centre(points_x, points_y + 7 * E, "vous", 12f * E, J.C4(.75f, .88f, 1, 1), 0);
}
public static void journal_dessiner() {
    // Scale factor relative to a 1080-pixel-high screen; at 720 px, E ≈ 0.67.
    float E = J.plat.hauteur / 1080f;
    float ecran_l = J.plat.largeur, ecran_h = J.plat.hauteur;
    float w = 1160 * E, h = 680 * E, x0 = (ecran_l - w) / 2, y0 = (ecran_h - h) / 2, m = 22 * E;
    J.ui_rect(0, 0, ecran_l, ecran_h, J.C4(.02f, .03f, .02f, .35f));
    J.ui_cadre(x0, y0, w, h, J.C4(.07f, .06f, .05f, .95f), J.C4(.83f, .68f, .24f, .75f), J.maxf(1, 2 * E));
    J.ui_texte_centre(x0 + w / 2, y0 + 14 * E, "Journal de quêtes", 30f * E, OR_J, 1);
    ZoneJ bx = new ZoneJ(x0 + w - 40 * E, y0 + 12 * E, 28 * E, 28 * E);
    J.ui_cadre(bx.x, bx.y, bx.l, bx.h, dans_j(bx) ? J.C4(.45f, .12f, .08f, 1) : J.C4(.25f, .08f, .06f, 1), OR_J, J.maxf(1, 1 * E));
    J.ui_texte_centre(bx.x + bx.l / 2, bx.y + 3 * E, "×", 20f * E, PARCH, 0);
    // Closing returns at once, so nothing else is drawn or clicked this frame.
    if (J.plat.bouton_clic[0] && dans_j(bx)) { journal_basculer(); return; }
    float x = x0 + m, y = y0 + 64 * E, lw = 330 * E;
    // une colonne : la liste des quêtes en cours ; à droite, le détail de celle choisie.
    J.ui_rect(x + lw + m / 2, y, J.maxf(1, 1 * E), h - 64 * E - m, J.C4(.83f, .68f, .24f, .3f));
    // First pass: finds the first visible quest and checks whether choisie is still among the
    // visible ones.
    int nb = 0, premier = -1;
    bool tenu = false;
    for (int i = 0; i < 54; i++) {
        SuiviQuete q = C_hud.hud_suivi(i);
        if (q == null || !q.visible) continue;
        if (premier < 0) premier = i;
        if (i == choisie) tenu = true;
    }
    // With no visible quests this sets choisie to -1, which the nb == 0 branch then handles.
    if (!tenu) choisie = premier;
    for (int i = 0; i < 54; i++) {
        SuiviQuete q = C_hud.hud_suivi(i);
        if (q == null || !q.visible) continue;
        ZoneJ z = new ZoneJ(x, y + nb * 64 * E, lw, 58 * E);
        bool actif = i == choisie, survol = dans_j(z);
        J.ui_cadre(z.x, z.y, z.l, z.h, actif ? J.C4(.24f, .2f, .1f, 1) : (survol ? J.C4(.16f, .14f, .1f, 1) : J.C4(.11f, .1f, .08f, 1)), actif ? OR_J : J.C4(.5f, .42f, .25f, .6f), J.maxf(1, 1 * E));
        J.ui_texte(z.x + 12 * E, z.y + 7 * E, q.titre, 18f * E, actif ? OR_J : PARCH, 1);
        J.ui_texte(z.x + 12 * E, z.y + 32 * E, q.accompli ? "Accomplie : à rendre" : q.donneur, 14f * E, q.accompli ? J.C4(.55f, .9f, .45f, 1) : GRIS, 0);
        // The selection changes here but is only highlighted from the next frame, because earlier
        // rows are already drawn.
        if (J.plat.bouton_clic[0] && survol) choisie = i;
        nb++;
    }
    // The early return also skips the close-key hint at the bottom.
    if (nb == 0) { J.ui_paragraphe(x, y + 10 * E, lw, "Aucune quête en cours.\n\nLes personnages marqués d'un « ! » doré ont du travail pour vous : parlez-leur (clic droit).", 17f * E, GRIS, 0, 1.35f); return; }
    else {
        SuiviQuete q = C_hud.hud_suivi(choisie);
        // The detail column fills the space between the list and the 300·E map.
        float dx = x + lw + m, dw = x0 + w - m - dx - 300 * E - m, dy = y;
        J.ui_texte(dx, dy, q.titre, 24f * E, OR_J, 1);
        dy += 34 * E; J.ui_texte(dx, dy, J.fmt("Donnée par %s", !string.IsNullOrEmpty(q.donneur) ? q.donneur : "?"), 15f * E, GRIS, 0);
        dy += 30 * E; J.ui_texte(dx, dy, "Objectif", 16f * E, OR_J, 1);
        dy += 24 * E;
        // Each objective advances dy by the height ui_paragraphe returns plus 4·E; only the first
        // line turns green once the quest is accomplished.
        for (int k = 0; k < q.nb; k++) { dy += J.ui_paragraphe(dx + 10 * E, dy, dw - 10 * E, J.fmt("· %s", q.lignes[k]), 16f * E, k == 0 ? (q.accompli ? J.C4(.55f, .9f, .45f, 1) : PARCH) : GRIS, 0, 1.3f); dy += 4 * E; }
        dy += 14 * E;
        if (q.texte != null) { J.ui_texte(dx, dy, "Récit", 16f * E, OR_J, 1); dy += 24 * E; J.ui_paragraphe(dx, dy, dw, q.texte, 15f * E, J.C4(.84f, .8f, .7f, 1), 0, 1.38f); }
        // la carte, là où il faut aller.
        float carte = 300 * E, cx = x0 + w - m - carte, cy = y;
        carte_quete(cx, cy, carte, q, E);
        J.ui_texte_centre(cx + carte / 2, cy + carte + 10 * E, q.accompli ? "Le « ? » : là où rendre la quête" : "Le « ! » : là où aller", 14f * E, GRIS, 0);
    }
    // The hint names whichever key is bound to the same toggle as journal_basculer.
    string quitter = J.plat_nom_touche(J.TJ(11));
    J.ui_texte_centre(x0 + w / 2, y0 + h - 30 * E, J.fmt("%s ou Échap : fermer", quitter), 14f * E, GRIS, 0);
}
}
