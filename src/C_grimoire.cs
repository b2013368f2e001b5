/// <summary>
/// Draws a spellbook panel that lays out eight skills in a two-column, four-row grid ordered by
/// required level, and turns mouse input on it into either a drag toward the action bar or a direct
/// cast. Each frame, grimoire_dessiner draws the panel and reads input in one pass while
/// grimoire_ouvert is set. A press on an icon is stored in appui with the cursor position; it
/// becomes a bar drag once the cursor moves more than 5 pixels, or a cast if released over the same
/// icon. test_grimoire_icone repeats the layout arithmetic to report an icon's centre.
/// </summary>
public static class C_grimoire
{
    /// <summary>
    /// Seed passed by reference to J.hasard_u32, so each draw can update it for the next one.
    /// </summary>
    private static uint graine_globale = 12345;
    /// <summary>
    /// Index of the skill pressed but not yet dragged or released; -1 means no pending press.
    /// </summary>
    private static int appui = -1;
    public static bool grimoire_ouvert;
    /// <summary>
    /// Cursor position at the moment of the press, used for the 5-pixel drag threshold.
    /// </summary>
    private static int appui_x;
    private static int appui_y;

    public class ZoneG
    {
        public float x;
        public float y;
        public float l;
        public float h;

        /// <summary>
        /// Lets a ZoneG be tested as a condition; any non-null instance is true, whatever its size.
        /// </summary>
        public static implicit operator bool(ZoneG z)
        {
            return z != null;
        }

        public ZoneG()
        {
        }

        public ZoneG(float p_x = 0f, float p_y = 0f, float p_l = 0f, float p_h = 0f)
        {
            x = p_x;
            y = p_y;
            l = p_l;
            h = p_h;
        }

        public ZoneG Clone()
        {
            return (ZoneG)MemberwiseClone();
        }
    }

    private static float hasard()
    {
        // Keeps the low 24 bits and divides by 2^24, giving a value in [0, 1) in steps of
        // 1/16777216; 24 bits fit a float mantissa exactly, so the result cannot round up to 1.
        return (float)(J.hasard_u32(ref graine_globale) & 0xffffff) / (1 << 24);
    }

    private static float hasard_entre(float a, float b)
    {
        return a + ((b - a) * hasard());
    }

    /// <summary>
    /// Rank of skill k among the eight: counts skills with a lower level, plus equal-level skills
    /// with a smaller index, so the places 0..7 are all distinct. With levels 1,1,3 for skills
    /// 0,1,2, skill 1 gets place 1 and skill 2 gets place 2.
    /// </summary>
    private static int place_de(int k)
    {
        int p = 0;
        for (int i = 0; i < 8; i = i + 1)
        {
            if ((C_archer.competence(i).niveau < C_archer.competence(k).niveau) || ((C_archer.competence(i).niveau == C_archer.competence(k).niveau) && (i < k)))
            {
                p = p + 1;
            }
        }
        return p;
    }

    public static void grimoire_basculer()
    {
        C_grimoire.grimoire_ouvert = !C_grimoire.grimoire_ouvert;
        // Clears both close keys and copies their current state into touche_avant, so the press
        // that toggled is not seen again as new on the next frame.
        J.plat.frappe[J.TJ(19)] = J.plat.frappe[(int)(Touche.I)] = false;
        J.plat.touche_avant[J.TJ(19)] = J.plat.touche[J.TJ(19)];
        J.plat.touche_avant[(int)(Touche.I)] = J.plat.touche[(int)(Touche.I)];
        C_grimoire.appui = -1;
        C_hud.hud_invite(false, "");
    }

    private static bool dans_g(ZoneG z)
    {
        // Half-open bounds: the right and bottom edges lie outside the zone.
        return (J.plat.souris_x >= z.x) && (J.plat.souris_x < (z.x + z.l)) && (J.plat.souris_y >= z.y) && (J.plat.souris_y < (z.y + z.h));
    }

    public static void grimoire_dessiner()
    {
        if (!grimoire_ouvert)
        {
            return;
        }
        if (J.touche_appuyee((int)(Touche.I)))
        {
            grimoire_basculer();
            return;
        }
        // Everything scales from a 1080-pixel height; at 720 pixels s is about 0.667 and the panel
        // is about 747 by 460.
        float s = J.plat.hauteur/1080f;
        float l = J.plat.largeur;
        float h = J.plat.hauteur;
        float pw = 1120 * s, ph = 690 * s, px = (l - pw)/2, py = (h - ph)/2 - 60 * s;
        float cote = 22 * s;
        // Cadre façon parchemin
        J.ui_cadre(px, py, pw, ph, J.C4(0.07f, 0.06f, 0.05f, 0.96f), J.C4(0.83f, 0.68f, 0.24f, 0.75f), J.maxf(1, 2 * s));
        J.ui_texte_centre(px + pw/2, py + 12 * s, (J.archer.classe == C_archer.CLASSE_GUERRIER) ? "Grimoire du guerrier" : ((J.archer.classe == C_archer.CLASSE_DRUIDE) ? "Grimoire du druide" : "Grimoire de l'archer"), 30 * s, J.OR_, 1);
        J.ui_texte_centre(px + pw/2, py + 52 * s, "Faites glisser une compétence jusqu'à une case de la barre d'action  ·  clic : la lancer", 14 * s, J.PARCHEMIN_PALE, 0);
        // Bouton fermer
        C_grimoire.ZoneG z = new C_grimoire.ZoneG(px + pw - 40 * s, py + 12 * s, 28 * s, 28 * s);
        J.ui_cadre(z.x, z.y, z.l, z.h, (dans_g(z) ? J.C4(0.45f, 0.12f, 0.08f, 1.0f) : J.C4(0.25f, 0.08f, 0.06f, 1.0f)), J.OR_, J.maxf(1, s));
        J.ui_texte_centre(z.x + z.l/2, z.y + 3 * s, "×", 20 * s, J.PARCHEMIN, 0);
        // Returns right after closing so the grid is neither drawn nor handles input on this
        // frame.
        if (J.plat.bouton_clic[0] && dans_g(z))
        {
            grimoire_basculer();
            return;
        }
        // Two columns share the width left after three gutters, and four rows share the height
        // below the 96*s header.
        float colw = (pw - 3 * cote)/2;
        float lignh = (ph - 96 * s - cote)/4;
        float taille = 64 * s;
        int survolee = -1;
        for (int k = 0; k < 8; k = k + 1)
        {
            Competence c = C_archer.competence(k);
            int place = place_de(k);
            // place/4 selects the column and place%4 the row, so place 5 lands in column 1, row 1.
            float x0 = px + cote + (place / 4) * (colw + cote);
            float y0 = py + 86 * s + (place % 4) * lignh;
            bool debloque = J.archer.niveau >= c.niveau;
            // Carte
            C_grimoire.ZoneG emplacement = new C_grimoire.ZoneG(x0, y0 + 6 * s, taille, taille);
            // Hover is ignored while the action bar is dragging, so the press and highlight logic
            // stay idle.
            bool survole = dans_g(emplacement) && (!C_barre.barre_glisse_en_cours());
            if (survole)
            {
                survolee = k;
            }
            J.ui_cadre(x0 - 6 * s, y0, colw + 12 * s, lignh - 8 * s, J.C4(0.10f, 0.09f, 0.07f, survole ? 0.95f : 0.7f), J.C4(0.83f, 0.68f, 0.24f, survole ? 0.6f : 0.2f), J.maxf(1, s));
            // Icône dans un cadre doré
            J.ui_cadre(emplacement.x, emplacement.y, emplacement.l, emplacement.h, J.C4(0.04f, 0.05f, 0.04f, 1.0f), ((survole && debloque) ? J.C4(1f, 0.92f, 0.6f, 1.0f) : J.C4(0.83f, 0.68f, 0.24f, (debloque ? 0.8f : 0.3f))), J.maxf(1, 2 * s));
            C_barre.barre_picto(k, emplacement.x + 5 * s, emplacement.y + 5 * s, taille - 10 * s, (debloque ? 1f : 0.25f));
            if (!debloque)
            {
                J.ui_texte_centre(emplacement.x + taille/2, emplacement.y + taille/2 - 9 * s, J.fmt("Niv %d", c.niveau), 14 * s, J.C4(0.85f, 0.85f, 0.85f, 1.0f), 0);
            }
            // Texte
            float tx = x0 + taille + 14 * s;
            float tw = (colw - taille - 20 * s);
            J.ui_texte(tx, y0 + 6 * s, c.nom, 19 * s, (debloque ? J.OR_ : J.C4(0.6f, 0.55f, 0.45f, 1.0f)), 1);
            string cout = (!debloque) ? J.fmt("Appris au niveau %d", c.niveau) : ((c.rage != 0) ? J.fmt("%d de %s  ·  recharge %d s", c.rage, (J.archer.classe == C_archer.CLASSE_DRUIDE) ? "mana" : "rage", (int)c.recharge) : J.fmt("Recharge %d s", (int)c.recharge));
            J.ui_texte(tx, y0 + 32 * s, cout, 13 * s, (debloque ? J.C4(0.7f, 0.85f, 0.65f, 1.0f) : J.PARCHEMIN_PALE), 0);
            J.ui_paragraphe(tx, y0 + 52 * s, tw, c.desc, 13.5f * s, (debloque ? J.PARCHEMIN : J.PARCHEMIN_PALE), 0, 1.25f);
            // Touche d'action correspondante
            int la = -1;
            // If the skill sits in several slots, the last matching slot is the one shown.
            for (int u = 0; u < 10; u = u + 1)
            {
                if (C_barre.barre[u] == k)
                {
                    la = u;
                }
            }
            if (la >= 0)
            {
                // Slot 9 is labelled "touche 0" because of (la+1)%10.
                J.ui_texte(emplacement.x + 2 * s, emplacement.y + taille + 2 * s, J.fmt("touche %d", ((la + 1) % 10)), 11 * s, J.C4(0.75f, 0.75f, 0.7f, 1.0f), 0);
            }
        }
        // Glisser-déposer vers la barre
        if (J.plat.bouton_clic[0] && (survolee >= 0))
        {
            C_grimoire.appui = survolee;
            C_grimoire.appui_x = J.plat.souris_x;
            C_grimoire.appui_y = J.plat.souris_y;
            // Consumes the click so later handlers on this frame do not see it.
            J.plat.bouton_clic[0] = false;
        }
        if ((C_grimoire.appui >= 0) && J.plat.bouton[0])
        {
            // Moving more than 5 pixels on either axis turns the press into a drag; locked skills
            // only produce an announcement.
            if ((J.absf(J.plat.souris_x - C_grimoire.appui_x) > 5) || (J.absf(J.plat.souris_y - C_grimoire.appui_y) > 5))
            {
                if (J.archer.niveau >= C_archer.competence(C_grimoire.appui).niveau)
                {
                    C_barre.barre_commencer_glisser(C_grimoire.appui);
                }
                else
                {
                    C_hud.hud_annoncer(J.fmt("%s : niveau %d requis.", C_archer.competence(C_grimoire.appui).nom, C_archer.competence(C_grimoire.appui).niveau), 1.2f);
                }
                // Reset so the drag or the announcement happens only once per press.
                C_grimoire.appui = -1;
            }
        }
        if ((C_grimoire.appui >= 0) && (!J.plat.bouton[0]))
        {
            // Releasing over the pressed icon casts it; releasing anywhere else only cancels.
            if (C_grimoire.appui == survolee)
            {
                C_archer.archer_competence(C_grimoire.appui);
            }
            C_grimoire.appui = -1;
        }
    }

// Test uniquement : position d'une icône dans le grimoire.
    public static void test_grimoire_icone(int k, ref int px, ref int py)
    {
        // Must match the layout in grimoire_dessiner, or the reported point misses the icon.
        float s = J.plat.hauteur/1080f;
        float l = J.plat.largeur;
        float h = J.plat.hauteur;
        float pw = 1120 * s, ph = 690 * s, pxx = (l - pw)/2, pyy = (h - ph)/2 - 60 * s;
        float cote = 22 * s;
        float colw = (pw - 3 * cote)/2;
        float lignh = (ph - 96 * s - cote)/4;
        float taille = 64 * s;
        int place = place_de(k);
        px = (int)(pxx + cote + (place/4) * (colw + cote) + taille/2);
        // Adds the 6*s icon offset and half the icon size, giving the icon's centre.
        py = (int)(pyy + 86 * s + (place%4) * lignh + 6 * s + taille/2);
    }
}

// Les touches que le grimoire lit par leur nom (codes de J.plat.touche).
public enum Touche { I = 23 }
