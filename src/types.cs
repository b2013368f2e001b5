using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.InputSystem;

// ===== types =====
public struct Coul4
{
    public float r, g, b, a;
    public Coul4(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
    public static implicit operator UnityEngine.Color(Coul4 c) => new UnityEngine.Color(c.r, c.g, c.b, c.a);
}

// Allocation amortie : la capacité double.
public class Tab<T>
{
    public T[] d = new T[16];
    public int n;
    /// <summary>
    /// Capacity doubles when full: 16, 32, 64, and so on. Vider keeps the array and only resets the
    /// count.
    /// </summary>
    public void Ajout(T v) { if (n >= d.Length) System.Array.Resize(ref d, d.Length * 2); d[n++] = v; }
    public void Vider() { n = 0; }
    /// <summary>
    /// Returns a reference into the array. Only the array length is checked, not n.
    /// </summary>
    public ref T this[int i] { get { return ref d[i]; } }
}

// ==================== Classes C# ====================
[System.Serializable]
public struct v2
{
    public float x, y;
    public v2(float x, float y) { this.x = x; this.y = y; }
}

// Type commun des vecteurs de ce jeu. Implicitement convertible
// en Vector3 pour profiter des expressions de Unity.
[System.Serializable]
public struct v3
{
    public float x, y, z;
    public v3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

    public static implicit operator Vector3(v3 a) { return new Vector3(a.x, a.y, a.z); }
    public static implicit operator v3(Vector3 a) { return new v3(a.x, a.y, a.z); }
    // Représentation de débogage.
    public override string ToString()
    {
        // Invariant culture makes the decimal separator always '.'.
        return string.Format(System.Globalization.CultureInfo.InvariantCulture,
            "({0:0.##}, {1:0.##}, {2:0.##})", x, y, z);
    }
}
[System.Serializable]
public struct v4
{
    public float x, y, z, w;
    public v4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
}
public static partial class J
{
    struct Objet { public Maillage m; public Materiau mat; public Matrix4x4 modele; public v3 teinte; public float pied; }
    public sealed class Var { public readonly string v; Var(string v) { this.v = v; }
        public static Var de(string v) { return v == null ? null : new Var(v); }
        /// <summary>
        /// Converting to bool is a null test.
        /// </summary>
        public static implicit operator bool(Var x) { return x != null; }
        public static implicit operator string(Var x) { return x == null ? null : x.v; }
        public override string ToString() { return v; } }
    public sealed class Flux
    {

    }
    public class TableTete
    {
        public float[] r = new float[58565];
        public float[] ao = new float[58565];
        public v3[] n = new v3[58565];
    }
    public delegate float ReliefProfil(float y, float u, object donnees);
    struct SommetUI { public float x, y, u, v; public UnityEngine.Color c; public float mode; }
}
public static class C_barre
{
    static uint graine_globale = 12345;
    /// <summary>
    /// The low 24 bits divided by 2^24 give a value in [0, 1).
    /// </summary>
    static float hasard() { return (J.hasard_u32(ref graine_globale) & 0xFFFFFF) / 16777216f; }
    static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }

    // La barre du joueur : 10 cases libres. Les trois techniques sont offertes d'origine.
    public static int[] barre = new int[10];
    public static void barre_restaurer(string t)
    {
        for (int i = 0; i < 10; i++) barre[i] = -1;
        // The defaults are three skills and three items. Slot 5 holds item 168, the same id that
        // later gets the recall cooldown.
        barre[0] = 0; barre[1] = 1; barre[2] = 2; barre[3] = 126; barre[4] = 127; barre[5] = 268;
        // A missing "barre_0" key (read back as the -9 sentinel) means no bar was saved, so the
        // defaults set above are kept. A saved bar replaces every slot.
        if (t == null || C_sauvegarde.sauvegarde_valeur(t, "barre_0", -9) == -9) return;
        for (int i = 0; i < 10; i++)
        {
            int v = C_sauvegarde.sauvegarde_valeur(t, J.fmt("barre_%d", i), -1);
            // Slot values follow one encoding: -1 is empty, 0 to 7 is a skill index, and 100 plus
            // an item id is an item. Saved values outside this, or items the catalogue no longer
            // knows, load as empty.
            barre[i] = (v >= 0 && v < 8) || (v >= 100 && C_objets.objet(v - 100) != null) ? v : -1;
        }
    }
    public static void barre_ecrire(System.Text.StringBuilder t)
    {
        for (int i = 0; i < 10; i++) t.Append(J.fmt("barre_%d %d\r\n", i, barre[i]));
    }
    static int appui_x, appui_y;
    public static void barre_utiliser(int i)
    {
        if (i < 0 || i >= 10) return;
        int v = barre[i]; if (v < 0) return;
        if (v < 100) { C_archer.archer_competence(v); return; }
        int id = v - 100;
        // Uses the first of the 24 bag slots holding this item.
        for (int k = 0; k < 24; k++) if (C_objets.sac[k] == id) { C_objets.inventaire_utiliser(k); return; }
        C_hud.hud_annoncer(J.fmt("Plus de %s.", C_objets.objet(id).nom), 1.2f);
    }

    // Glissé-déposé : un clic bref utilise, un glissement déplace ou échange les cases.
    static int glisse_val = -1, glisse_src = -1;

    // Appui mémorisé : une case jugée « sous la souris » après un déplacement de la caméra ne se déclenche donc pas.
    static int appui_case = -1;
    static int case_survolee = -1;

    // L'action qui remplit une case (liste des potions) commence un glissement.
    public static void barre_commencer_glisser(int valeur)
    {
        glisse_val = valeur; glisse_src = -1; appui_case = -1;
        // On ne devine pas la case d'arrivée : le dépôt aura lieu au relâchement.
    }

    public static bool barre_glisse_en_cours() { return glisse_val >= 0; }

    // Le menu de techniques s'efface sous la barre quand elle sert à l'action en cours.
    public static bool barre_sous_pointeur() { return case_survolee >= 0 || glisse_val >= 0 || appui_case >= 0; }
    static void geometrie(out float x0, out float y, out float t, out float ecart)
    { float u = J.plat.hauteur / 1080f; t = 52 * u; ecart = 6 * u; float larg = 10 * t + 9 * ecart; x0 = (J.plat.largeur - larg) / 2; y = J.plat.hauteur - 186 * u; }
    static int case_en(float px, float py)
    { float x0, y, t, ecart; geometrie(out x0, out y, out t, out ecart); for (int i = 0; i < 10; i++) { float cx = x0 + i * (t + ecart); if (px >= cx - ecart / 2 && px < cx + t + ecart / 2 && py >= y - 6 && py < y + t + 6) return i; } return -1; }

    // Le sac envoie un objet : il prend une case libre, ou celle de son semblable.
    public static bool barre_deposer_objet(int x, int y, int id)
    { var d = C_objets.objet(id); int i = case_en(x, y);
      if (i < 0 || d == null) return false;
      // This returns true even when refusing, so the caller treats the drop as handled and shows
      // only this message.
      if (d.type != 13 && C_objets.repas_de(id) == null && id != 168) { C_hud.hud_annoncer("Seules les potions, la nourriture, les boissons et la pierre de rappel se rangent dans la barre d'action.", 1.6f); return true; }
      // Any existing copy is removed first, so an item sits in at most one slot.
      for (int k = 0; k < 10; k++) if (barre[k] == 100 + id) barre[k] = -1;
      barre[i] = 100 + id; C_son.son_interface(8, 0.6f); return true; }

    // L'objet ramassé rejoint la barre s'il y figure déjà, et prend une case libre à sa première apparition.
    public static void barre_ajouter_objet(int id)
    { for (int i = 0; i < 10; i++) if (barre[i] == 100 + id) return;
      // If every slot is taken, the item is simply not added.
      for (int i = 0; i < 10; i++) if (barre[i] < 0) { barre[i] = 100 + id; return; } }
    public static void barre_picto(int v, float x, float y, float t, float alpha)
    {
        if (v < 0) return;
        if (v < 100) { var c = C_archer.competence(v); if (c != null) { C_objets.dessiner_picto(c.picto, x, y, t, c.coul, J.RVB(1, 0.9f, 0.5f), alpha); } }
        else { var d = C_objets.objet(v - 100); if (d != null) C_objets.dessiner_picto(C_objets.picto_objet(d), x, y, t, d.coul, d.accent, alpha); }
    }

    // Infobulle d'une compétence de la barre : même présentation que celle du menu.
    public static void barre_infobulle_competence(int k, float ax, float ay)
    {
        float E = J.plat.hauteur / 1080f, W = J.plat.largeur;
        var c = C_archer.competence(k); if (c == null) return;
        string etat = J.archer.niveau < c.niveau ? J.fmt("Niveau %d requis", c.niveau)
            : c.rage != 0 ? J.fmt("Coûte %d de %s  ·  recharge : %d s", c.rage, J.archer.classe == C_archer.CLASSE_DRUIDE ? "mana" : "rage", (int)c.recharge)
            : J.fmt("Recharge : %d s", (int)c.recharge);
        float bw = 340 * E, m = 12 * E;
        float bh = m * 2 + 19 * E * 1.4f + J.ui_mesure_paragraphe(bw - 2 * m, c.desc, 15 * E, 0, 1.3f) + 15 * E * 1.5f;
        // The tooltip is kept at least 8·E from the left, right and top edges.
        float cx = J.clampf(ax - bw / 2, 8 * E, W - bw - 8 * E), cy = J.maxf(8 * E, ay - bh - 14 * E);
        J.ui_cadre(cx, cy, bw, bh, J.C4(0.04f, 0.05f, 0.08f, 0.96f), J.C4(0.6f, 0.6f, 0.65f, 0.8f), J.maxf(1, E));
        J.ui_texte(cx + m, cy + m, c.nom, 19 * E, J.OR_, 1);
        float yy = cy + m + 19 * E * 1.4f;
        yy += J.ui_paragraphe(cx + m, yy, bw - 2 * m, c.desc, 15 * E, J.PARCHEMIN, 0, 1.3f);
        J.ui_texte(cx + m, yy + 2 * E, etat, 14 * E, J.PARCHEMIN_PALE, 0);
    }

    /// <summary>
    /// The tenth slot is bound to key "0".
    /// </summary>
    static readonly string[] barre_dessiner_TOUCHE = { "1", "2", "3", "4", "5", "6", "7", "8", "9", "0" };

    public static void barre_dessiner()
    {
        float E = J.plat.hauteur / 1080f, W = J.plat.largeur;
        float x0, y, t, ecart; geometrie(out x0, out y, out t, out ecart);
        float larg = 10 * t + 9 * ecart;
        J.ui_cadre(x0 - 8 * E, y - 8 * E, larg + 16 * E, t + 16 * E, J.C4(0.06f, 0.08f, 0.07f, 0.75f), J.C4(0.83f, 0.68f, 0.24f, 0.35f), J.maxf(1, E));

        // Clic bref (< 6 px) sur une case = utilisation ; clic maintenu 6 px suivi d'un déplacement = glissement.
        bool libre = !J.plat.souris_capturee && !C_carte.grande_carte_ouverte;
        case_survolee = libre ? case_en(J.plat.souris_x, J.plat.souris_y) : -1;
        // The click is cleared here so the press on the bar is not also handled by the world
        // behind it.
        if (libre && J.plat.bouton_clic[0] && case_survolee >= 0 && glisse_val < 0) { appui_case = case_survolee; appui_x = J.plat.souris_x; appui_y = J.plat.souris_y; J.plat.bouton_clic[0] = false; }
        
        // Bouton de la souris : si le glissement doit naître (case de départ enfoncée, la souris ayant bougé), on le lance.
        if (appui_case >= 0 && J.plat.bouton[0] && glisse_val < 0 && (J.absf(J.plat.souris_x - appui_x) > 5 || J.absf(J.plat.souris_y - appui_y) > 5))
        {
            // On prend l'objet de la case sans l'y retirer : s'il est lâché sur elle, il y reste.
            if (barre[appui_case] >= 0) { glisse_val = barre[appui_case]; glisse_src = appui_case; }
            appui_case = -1;
        }

        // Releasing over the pressed slot uses it. Releasing anywhere else just cancels the press.
        if (appui_case >= 0 && !J.plat.bouton[0]) { if (appui_case == case_survolee) barre_utiliser(appui_case); appui_case = -1; }
        if (glisse_val >= 0 && !J.plat.bouton[0])
        {
            int arrivee = case_en(J.plat.souris_x, J.plat.souris_y);
            // A drag from a slot swaps the two slots, so dropping back on the source changes
            // nothing. A drag from outside the bar overwrites the target slot.
            if (arrivee >= 0) { if (glisse_src >= 0) { int tmp = barre[arrivee]; barre[arrivee] = glisse_val; barre[glisse_src] = tmp; } else barre[arrivee] = glisse_val; C_son.son_interface(8, 0.6f); }
            else if (glisse_src >= 0) barre[glisse_src] = -1;
            glisse_val = -1; glisse_src = -1;
        }
        for (int i = 0; i < 10; i++)
        {
            float cx = x0 + i * (t + ecart);
            bool dessus = i == case_survolee; int valeur = barre[i];
            // While dragging, the source slot stays drawn but dimmed to a quarter opacity.
            bool glisse = glisse_val >= 0 && dessus; float val_a = glisse_src == i ? .25f : 1;
            J.ui_cadre(cx, y, t, t, J.C4(0.04f, 0.05f, 0.04f, 0.95f), glisse ? J.C4(0.5f, 1, 0.5f, 1) : dessus ? J.C4(1, 0.92f, 0.6f, 1) : J.C4(0.83f, 0.68f, 0.24f, 0.8f), J.maxf(1, 2 * E));
            float recharge = 0; bool hors_niveau = false; float rc = 1; int reste = -1;
            if (valeur >= 0 && valeur < 100)
            {
                var c = C_archer.competence(valeur);
                hors_niveau = J.archer.niveau < c.niveau;
                recharge = C_archer.competence_recharge(valeur); rc = c.recharge;
                // A druid is checked against mana using the skill's rage cost. Other classes get
                // no resource check.
                bool sans_ressource = (J.archer.classe == C_archer.CLASSE_GUERRIER && J.archer.rage < c.rage) || (J.archer.classe == C_archer.CLASSE_DRUIDE && J.archer.mana < c.rage);
                barre_picto(valeur, cx + 4 * E, y + 4 * E, t - 8 * E, val_a * (hors_niveau ? .25f : sans_ressource ? .45f : 1));
            }
            else if (valeur >= 100)
            {
                reste = C_objets.inventaire_compter(valeur - 100);
                var d = C_objets.objet(valeur - 100);
                if (d != null && d.type == 13) { recharge = C_objets.recharge_potion; rc = C_objets.RECHARGE_POTION; }
                // The recall item uses its own cooldown, and reste = −1 hides its count.
                if (valeur - 100 == 168) { recharge = C_liens.rappel_recharge; rc = C_liens.RAPPEL_RECHARGE; reste = -1; }
                barre_picto(valeur, cx + 4 * E, y + 4 * E, t - 8 * E, val_a * (reste == 0 ? .3f : 1));
            }
            if (recharge > 0 && !hors_niveau)
            {
                // The dark overlay covers the lower fraction r of the slot. The clamp keeps it
                // inside the slot if the remaining time exceeds the full cooldown.
                float r = J.clampf(recharge / rc, 0, 1);
                J.ui_rect(cx + 2 * E, y + 2 * E + (t - 4 * E) * (1 - r), t - 4 * E, (t - 4 * E) * r, J.C4(0, 0, 0, 0.6f));
                // The remaining seconds are rounded up, so 2.3 s shows "3". From 60 s on it shows
                // minutes rounded up, so 61 s shows "2m".
                int s = (int)(recharge + 0.99f);
                J.ui_texte_centre(cx + t / 2, y + t / 2 - 12 * E, s >= 60 ? J.fmt("%dm", (s + 59) / 60) : J.fmt("%d", s), 19 * E, J.C4(1, 1, 1, 1));
            }
            if (hors_niveau) J.ui_texte_centre(cx + t / 2, y + t / 2 - 9 * E, J.fmt("Niv %d", C_archer.competence(valeur).niveau), 13 * E, J.C4(0.85f, 0.85f, 0.85f, 1));
            
            J.ui_texte(cx + 4 * E, y + 2 * E, barre_dessiner_TOUCHE[i], 13 * E, J.C4(1, 1, 1, .9f));
            if (reste >= 0) { string cs = J.fmt("%d", reste); J.ui_texte(cx + t - 5 * E - J.ui_mesure(cs, 13 * E), y + t - 18 * E, cs, 13 * E, reste == 0 ? J.C4(.9f, .3f, .3f, 1) : J.C4(1, 1, 1, 1)); }
        }
        // Infobulle : compétence, ou description exacte de l'objet (données du catalogue).
        if (case_survolee >= 0 && glisse_val < 0 && barre[case_survolee] >= 0)
        {
            int v = barre[case_survolee];
            float ax = x0 + case_survolee * (t + ecart) + t / 2; if (v < 100) barre_infobulle_competence(v, ax, y);
            else
            {
                var d = C_objets.objet(v - 100);
                string etat = v - 100 == 168 ? J.fmt("Liée à : %s", C_liens.lien_actuel() >= 0 ? C_liens.lien_nom(C_liens.lien_actuel()) : "aucune pierre de lien (Camelot seulement)")
                    : C_objets.repas_de(v - 100) != null ? J.fmt("Dans le sac : %d  ·  un nouveau repas remplace le précédent", C_objets.inventaire_compter(v - 100))
                    : d.type == 13 ? J.fmt("Dans le sac : %d  ·  recharge commune : %d s", C_objets.inventaire_compter(v - 100), (int)C_objets.RECHARGE_POTION)
                    : J.fmt("Dans le sac : %d", C_objets.inventaire_compter(v - 100));
                float bw = 320 * E, m = 12 * E;
                float bh = m * 2 + 19 * E * 1.4f + J.ui_mesure_paragraphe(bw - 2 * m, d.desc, 15 * E, 0, 1.3f) + 15 * E * 1.5f;
                float cx = J.clampf(ax - bw / 2, 8 * E, W - bw - 8 * E), cy = y - bh - 14 * E;
                J.ui_cadre(cx, cy, bw, bh, J.C4(0.04f, 0.05f, 0.08f, 0.96f), J.C4(0.6f, 0.6f, 0.65f, 0.8f), J.maxf(1, E));
                J.ui_texte(cx + m, cy + m, d.nom, 19 * E, J.OR_, 1);
                float yy = cy + m + 19 * E * 1.4f;
                yy += J.ui_paragraphe(cx + m, yy, bw - 2 * m, d.desc, 15 * E, J.PARCHEMIN, 0, 1.3f);
                J.ui_texte(cx + m, yy + 2 * E, etat, 14 * E, J.PARCHEMIN_PALE, 0);
            }
        }
    }
    public static void barre_dessiner_glisse()
    {
        if (glisse_val < 0) return;
        float E = J.plat.hauteur / 1080f, t = 48 * E;
        barre_picto(glisse_val, J.plat.souris_x - t / 2, J.plat.souris_y - t / 2, t, .85f);
    }
    public static void test_case_barre(int i, ref int px, ref int py)
    { float x0, y, t, ecart; geometrie(out x0, out y, out t, out ecart); px = (int)(x0 + i * (t + ecart) + t / 2); py = (int)(y + t / 2); }
}
