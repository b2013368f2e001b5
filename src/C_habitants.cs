// C_habitants.cs — les gens de Camelot : les marchands des étals et l'aubergiste
// (le commerce passe par C_marchand), et les six maîtres artisans des ateliers
// (apprendre ou oublier un métier). Portée, visée et noms comme C_donneurs.
using static J;

public static class C_habitants
{
    /// <summary>
    /// PORTEE is the talk radius in metres and seeds the search in habitant_a_portee, so only
    /// someone strictly closer than 4.6 m can be picked. CONSTRUIRE_D is the ground-plane distance,
    /// to the archer or the camera, that triggers building a model.
    /// </summary>
    const float PORTEE = 4.6f, CONSTRUIRE_D = 300f;
    const int AUBERGE = 8, ATELIER = 10;    // lieu : 0..7 étal, 8 auberge, 10 + m atelier du métier m

    /// <summary>
    /// Static description of one inhabitant. A null stock means no stall is registered, which is
    /// the case for every master.
    /// </summary>
    class DefHabitant
    {
        public string nom, role, texte;
        public int lieu, barbe;
        public int[] stock;
        public v3 tunique, cheveux;
        public bool femme;
        public DefHabitant(string n, string r, int l, int[] s, v3 t, v3 c, bool f, int b, string x)
        { nom = n; role = r; lieu = l; stock = s; tunique = t; cheveux = c; femme = f; barbe = b; texte = x; }
    }

    /// <summary>
    /// The array order fixes each index i shared with H. It also sets skin tone, build and blink
    /// phase. The first six have stock arrays of item ids handed to C_marchand; the last six are
    /// masters at ATELIER + 0 to ATELIER + 5.
    /// </summary>
    static readonly DefHabitant[] DEF = {
        new DefHabitant("Jehan", "Boulanger", 1, new[] { 114, 115, 116 }, RVB(0.80f, 0.74f, 0.60f), RVB(0.35f, 0.24f, 0.14f), false, 2,
            "Tout sort de mon four ce matin : pain de campagne, miches au miel et tourtes à la viande !"),
        new DefHabitant("Perrine", "Marchande de fruits", 0, new[] { 117, 118, 119 }, RVB(0.62f, 0.20f, 0.16f), RVB(0.55f, 0.32f, 0.15f), true, 0,
            "Mes pommes sont les meilleures du royaume, archer. Et goûte donc ces cerises !"),
        new DefHabitant("Thibaud", "Drapier", 2, new[] { 126, 127, 128, 129 }, RVB(0.20f, 0.30f, 0.60f), RVB(0.20f, 0.16f, 0.12f), false, 1,
            "Le beau drap de Camelot, teint à la guède : de quoi voyager au chaud et bien mis."),
        new DefHabitant("Rogier", "Maraîcher", 3, new[] { 120, 121, 122 }, RVB(0.36f, 0.42f, 0.24f), RVB(0.45f, 0.40f, 0.34f), false, 3,
            "Carottes et navets de mon potager, et le fromage des caves de Camelot."),
        new DefHabitant("Mahaut", "Potière", 4, new[] { 130, 123 }, RVB(0.55f, 0.42f, 0.28f), RVB(0.30f, 0.22f, 0.15f), true, 0,
            "Le miel des ruches du hameau, dans mes pots ; et l'eau fraîche de la fontaine pour la route."),
        new DefHabitant("Agnès", "Aubergiste du Dragon d'Or", AUBERGE, new[] { 124, 125, 122, 123 }, RVB(0.50f, 0.14f, 0.12f), RVB(0.62f, 0.40f, 0.18f), true, 0,
            "Bienvenue au Dragon d'Or ! Une chope de cidre, un bol de ragoût ? Ne me demande pas ce que j'y mets."),
        new DefHabitant("Dame Ysolde", "Maîtresse herboriste", ATELIER + 0, null, RVB(0.24f, 0.40f, 0.20f), RVB(0.70f, 0.68f, 0.64f), true, 0,
            "Chaque herbe de Brocéliande a sa vertu, pour qui sait où la cueillir et quand."),
        new DefHabitant("Aldric", "Maître mineur", ATELIER + 1, null, RVB(0.40f, 0.38f, 0.36f), RVB(0.30f, 0.28f, 0.26f), false, 2,
            "Sept ans au fond de la mine, archer. La pierre parle, à qui sait frapper au bon endroit."),
        new DefHabitant("Maître Bertrand", "Maître tanneur", ATELIER + 2, null, RVB(0.50f, 0.36f, 0.22f), RVB(0.25f, 0.18f, 0.12f), false, 1,
            "Une bête bien dépecée, c'est un cuir sans défaut. Le couteau doit suivre la peau, pas la déchirer."),
        new DefHabitant("Dame Héloïse", "Maîtresse alchimiste", ATELIER + 3, null, RVB(0.30f, 0.18f, 0.45f), RVB(0.15f, 0.12f, 0.10f), true, 0,
            "Une pincée de trop, et la potion de soin devient poison. L'alchimie est affaire de patience."),
        new DefHabitant("Maître Gautier", "Maître du cuir", ATELIER + 4, null, RVB(0.45f, 0.30f, 0.18f), RVB(0.50f, 0.34f, 0.18f), false, 2,
            "Bottes, brassards, ceintures : un bon cuir protège mieux qu'une mauvaise maille."),
        new DefHabitant("Maître Hugues", "Maître forgeron", ATELIER + 5, null, RVB(0.28f, 0.28f, 0.30f), RVB(0.18f, 0.14f, 0.10f), false, 3,
            "Le fer ne pardonne pas. À l'enclume, on apprend d'abord à frapper juste, ensuite à frapper fort."),
    };
    static int NB => DEF.Length;

    /// <summary>
    /// Runtime state, parallel to DEF. etal stays -1 unless a stall was registered, cligne_t is -1
    /// while no blink runs, and construit is false until the model is built lazily.
    /// </summary>
    class Habitant
    {
        public Modele mo = new Modele();
        public Visage visage = new Visage();
        public int tete, corps, etal = -1;
        public v3 pos;
        public float rot, clignement, cligne_t = -1f;
        public bool construit;
    }
    static Habitant[] H = nouveaux<Habitant>(DEF.Length);
    /// <summary>
    /// Accumulated time in seconds that drives the head sway and breathing phases.
    /// </summary>
    static float temps;

    /// <summary>
    /// Builds a stained, patterned material from colour c, pattern motif and scale ech; used for
    /// the leather, tunic, apron and headgear.
    /// </summary>
    static Materiau M(v3 c, int motif, float ech) { return mat_motif(mat_tache(c, 12f, 0.2f, true), motif, ech); }

    // La place de chacun : derrière son étal, derrière le comptoir, ou dans son atelier.
    static v3 place_de(int i, ref float rot)
    {
        int l = DEF[i].lieu;
        // The workshop test must come first, since any workshop value is also above AUBERGE; l -
        // ATELIER is the trade index m.
        if (l >= ATELIER) return C_ville.ville_atelier(l - ATELIER, ref rot);
        if (l == AUBERGE) return C_ville.ville_comptoir(ref rot);
        // Any other value is a stall index, passed through unchanged; rot is filled in by the
        // C_ville call.
        return C_ville.ville_etal(l, ref rot);
    }

    /// <summary>
    /// Only construire_proches calls this, at most once per frame, after habitants_init has placed
    /// everyone.
    /// </summary>
    static void construire(int i)
    {
        Habitant h = H[i];
        DefHabitant d = DEF[i];
        bool maitre = d.lieu >= ATELIER;
        Materiau cuir = M(RVB(0.30f, 0.19f, 0.11f), 2, 6f);
        Silhouette s = new Silhouette();
        s.femme = d.femme ? 1f : 0f;
        // (i % 4) / 3 gives 0, 1/3, 2/3 or 1 along the light-to-dark skin range; for example i = 5
        // lands one third of the way.
        s.peau = lerp3(RVB(0.88f, 0.68f, 0.55f), RVB(0.74f, 0.56f, 0.42f), (i % 4) / 3f);
        s.poil = d.cheveux; s.iris = RVB(0.40f, 0.30f, 0.18f);
        s.barbe = d.barbe; s.cheveux_long = d.femme ? 0.30f : 0.08f;
        s.robe = M(d.tunique, 1, 7f); s.ceinture = cuir; s.chaussures = cuir;
        // The baker gets a fixed 0.7; the others get (i * 0.37) % 0.5, so i = 1 gives 0.37, i = 2
        // gives 0.24 and i = 3 gives 0.11.
        s.corpulence = i == 0 ? 0.7f : (i * 0.37f) % 0.5f;
        s.ampleur = d.femme ? 0.06f : 0.02f;
        if (maitre)       // les bras croisés
        {
            s.epaule[0] = V3(-0.28f, 0f, 0.12f); s.epaule[1] = V3(-0.28f, 0f, -0.12f);
            s.coude[0] = V3(-1.05f, 0f, -0.95f); s.coude[1] = V3(-1.00f, 0f, 0.90f);
            s.serre[0] = 0.45f; s.serre[1] = 0.6f;
        }
        else              // les mains jointes devant soi, au-dessus de l'étal
        {
            s.epaule[0] = V3(-0.42f, 0f, 0.2f); s.epaule[1] = V3(-0.42f, 0f, -0.2f);
            s.coude[0] = V3(-0.95f, 0f, -0.95f); s.coude[1] = V3(-0.9f, 0f, 0.9f);
            s.serre[0] = 0.5f; s.serre[1] = 0.6f;
        }
        s.tourne[0] = s.tourne[1] = PI;
        SilhouetteNoeuds sn = new SilhouetteNoeuds();
        // mo_silhouette fills sn. The root, head and face nodes kept here are what habitants_maj
        // animates, and the apron and headgear below hang on them.
        C_silhouette.mo_silhouette(h.mo, -1, s, sn);
        h.corps = sn.racine; h.tete = sn.tete; h.visage = sn.visage;
        // le tablier : de cuir pour les maîtres, de toile pour les marchands
        Materiau tablier = maitre ? M(RVB(0.42f, 0.28f, 0.16f), 2, 6f) : M(RVB(0.88f, 0.84f, 0.74f), 1, 8f);
        tablier.double_face = true;
        mo_piece(h.mo, h.corps, envoyer(C_silhouette.c_panneau_avant(0.34f, 1.10f, 0.42f, 0.02f, 0.030f, 0.05f)), tablier, V3(0, 0, 0));
        // la coiffe des femmes, le chaperon des hommes
        if (d.femme)
            mo_piece(h.mo, h.tete, envoyer(c_calotte(0.118f, 0.135f, 0.125f, 0.10f, 1.5f, 24)), M(RVB(0.92f, 0.90f, 0.84f), 1, 9f), V3(0, 0.015f, -0.012f));
        else
            mo_piece(h.mo, h.tete, envoyer(c_calotte(0.11f, 0.13f, 0.12f, 0f, 1.45f, 24)), M(lerp3(d.tunique, RVB(0, 0, 0), 0.3f), 1, 9f), V3(0, 0.058f, -0.012f));
        // Set last: habitants_maj and habitants_dessiner skip an inhabitant until this flag is
        // true.
        h.construit = true;
    }

    /// <summary>
    /// Must run before the other public functions, since they read pos. The obstacle is registered
    /// at once, even though the model is built later.
    /// </summary>
    public static void habitants_init()
    {
        for (int i = 0; i < NB; i++)
        {
            Habitant h = H[i];
            h.pos = place_de(i, ref h.rot);
            obstacle(h.pos.x, h.pos.z, 0.45f, 2f, h.pos.y);
            if (DEF[i].stock != null)
                h.etal = C_marchand.marchand_ajouter_etal(h.pos, DEF[i].nom, DEF[i].role, DEF[i].texte, DEF[i].stock, DEF[i].stock.Length);
            // Staggers the first blink: i = 0 waits 1.5 s, i = 11 waits 9.2 s.
            h.clignement = 1.5f + i * 0.7f;
        }
    }

    // Un habitant construit au plus par image, quand l'archer ou la caméra approche.
    static void construire_proches()
    {
        for (int i = 0; i < NB; i++)
        {
            v3 p = H[i].pos;
            // Already-built inhabitants are skipped, so the first unbuilt one in DEF order inside
            // range is built, then the function returns.
            if (H[i].construit) continue;
            if (dist2d(p.x, p.z, archer.pos.x, archer.pos.z) < CONSTRUIRE_D || dist2d(p.x, p.z, scene.cam_pos.x, scene.cam_pos.z) < CONSTRUIRE_D)
            { construire(i); return; }
        }
    }

    public static void habitants_maj(float dt)
    {
        temps += dt;
        construire_proches();
        for (int i = 0; i < NB; i++)
        {
            Habitant h = H[i];
            // Built inhabitants more than 200 m from the archer are frozen for this frame.
            if (!h.construit || dist2d(h.pos.x, h.pos.z, archer.pos.x, archer.pos.z) > 200f) continue;
            // la tête suit l'archer
            v3 lo = sub3(archer.pos, h.pos);
            float vise = 0f;
            // Within 10 m the archer's offset is rotated by -rot into the inhabitant's own frame,
            // and atan2 of it gives the yaw to look at him, clamped to ±0.9 rad. Farther away vise
            // stays 0, so the head drifts back to facing forward.
            if (len3(lo) < 10f)
            {
                float c = cosf_(-h.rot), s = sinf_(-h.rot);
                vise = clampf(atan2f_(c * lo.x + s * lo.z, -s * lo.x + c * lo.z), -0.9f, 0.9f);
            }
            Noeud t = N(h.mo, h.tete);
            // The smoothing factor min(1, 3·dt) is about 0.05 per frame at 60 fps, so the head
            // turns gradually instead of snapping.
            t.rot.y = lerp_angle(t.rot.y, vise, minf(1f, dt * 3f));
            // Adding i to the phase keeps neighbours from swaying and breathing in step.
            t.rot.z = sinf_(temps * 0.27f + i) * 0.03f;
            float respire = sinf_(temps * 1.5f + i);
            N(h.mo, h.corps).ech = V3(1f + 0.006f * respire, 1f + 0.003f * respire, 1f + 0.010f * respire);
            // clignements : intervalle 2,5 à 5,5 s
            h.clignement -= dt;
            // A new blink starts only once the timer has run out and no blink is in progress. The
            // next interval comes from a fast sine of time used as a cheap varying value in 0..1.
            if (h.clignement <= 0f && h.cligne_t < 0f)
            { h.cligne_t = 0f; h.clignement = 2.5f + 3f * (0.5f + 0.5f * sinf_(temps * 7.3f + i)); }
            float ferme = 0f;
            if (h.cligne_t >= 0f)
            {
                h.cligne_t += dt;
                // ferme follows sin(π·t/0.17), rising from 0 to 1 at t = 0.085 s and back to 0.
                // Once t passes 0.17 s, cligne_t returns to -1.
                ferme = sinf_(PI * minf(h.cligne_t / 0.17f, 1f));
                if (h.cligne_t > 0.17f) h.cligne_t = -1f;
            }
            visage_cligner(h.mo, h.visage, ferme);
        }
    }

    public static void habitants_dessiner()
    {
        for (int i = 0; i < NB; i++)
        {
            Habitant h = H[i];
            // Drawing needs the model to be built and the inhabitant to be within 160 m of the
            // camera, measured in 3D.
            if (!h.construit || len3(sub3(h.pos, scene.cam_pos)) > 160f) continue;
            mo_calculer(h.mo, m4_mul(m4_translation(h.pos), m4_rot_y(h.rot)));
            mo_dessiner(h.mo, null, null);
        }
    }

    public static void habitants_etiquettes()
    {
        for (int i = 0; i < NB; i++)
        {
            v3 p = H[i].pos;
            // Labels appear within 60 m of the archer even before the model is built; the text
            // sits 2.18 m above the feet.
            if (dist2d(p.x, p.z, archer.pos.x, archer.pos.z) > 60f) continue;
            Coul4 c = H[i].etal >= 0 ? C4(0.55f, 0.9f, 0.45f, 1f) : C4(0.95f, 0.85f, 0.55f, 1f);   // vert : commerçant
            C_hud.etiquette_monde(add3(p, V3(0f, 2.18f, 0f)), DEF[i].nom + "\n" + DEF[i].role, 0.144f, c, 0);
        }
    }

    // L'archer et l'habitant sont du même côté des murs (l'aubergiste est dans sa salle).
    static bool meme_piece(int i) { return C_ville.ville_interieur(archer.pos) == C_ville.ville_interieur(H[i].pos); }

    // Le plus proche à portée ; personne tant qu'une boutique est ouverte.
    public static int habitant_a_portee()
    {
        // While any shop window is open, nobody counts as in range.
        if (C_marchand.marchand_ouvert()) return -1;
        int meilleur = -1; float dmin = PORTEE;
        for (int i = 0; i < NB; i++)
        {
            float d = len3(sub3(archer.pos, H[i].pos));
            // A strict less-than keeps the earlier index when two distances tie; meme_piece stops
            // the innkeeper from answering through a wall.
            if (d < dmin && meme_piece(i)) { dmin = d; meilleur = i; }
        }
        return meilleur;
    }

    /// <summary>
    /// Marches along o + t·d in steps of 0.1 of d up to t = 30. It reports the first inhabitant in
    /// DEF order whose upright cylinder is hit: 0.5 m radius, from 0 to 2.6 m above the feet. That
    /// is not necessarily the nearest one. Only inhabitants within 6 m of the archer and in the
    /// same room are tested.
    /// </summary>
    public static int habitant_vise(v3 o, v3 d)
    {
        for (int i = 0; i < NB; i++)
        {
            v3 p = H[i].pos;
            if (len3(sub3(archer.pos, p)) > 6f || !meme_piece(i)) continue;
            for (float t = 0f; t < 30f; t += 0.1f)
            {
                v3 q = sub3(add3(o, mul3(d, t)), p);
                if (sqrtf_(q.x * q.x + q.z * q.z) < 0.5f && q.y > 0f && q.y < 2.6f) return i;
            }
        }
        return -1;
    }

    public static bool habitant_commerce(int i) { return H[i].etal >= 0; }
    public static string habitant_nom(int i) { return DEF[i].nom; }

    // Un marchand ouvre sa boutique ; un maître enseigne son métier, ou le fait oublier.
    public static void habitant_parler(int i)
    {
        DefHabitant d = DEF[i];
        // Anyone with a stall, innkeeper included, opens their shop and stops here, so only
        // masters reach the trade code.
        if (H[i].etal >= 0) { C_marchand.marchand_ouvrir_n(H[i].etal); return; }
        // For a master this yields 0..5, the shared index into NOMS_METIERS, metier_appris and
        // metiers; the lambdas below capture it.
        int m = d.lieu - ATELIER;
        string nm = C_metiers.NOMS_METIERS[m];
        Bouton fermer = new Bouton("Fermer", null);
        // Already knowing this trade offers to forget it and shows its level. Otherwise two known
        // trades block learning, and fewer allow it. The trailing number matches the length of
        // each button array.
        if (C_metiers.metier_appris[m])
            C_hud.hud_dialogue(d.nom, d.texte + fmt("\n\nTu pratiques déjà ce métier : %s %d. Si tu l'oublies, tout ce que tu as appris sera perdu.", nm, C_metiers.metiers[m]),
                new Bouton[] { new Bouton("Oublier : " + nm, () => C_metiers.metier_oublier(m)), fermer }, 2);
        else if (C_metiers.metiers_nb_appris() >= 2)
            C_hud.hud_dialogue(d.nom, d.texte + "\n\nTu connais déjà deux métiers. Oublie-en un auprès de son maître, puis reviens me voir.",
                new Bouton[] { fermer }, 1);
        else
            C_hud.hud_dialogue(d.nom, d.texte + fmt("\n\nJe peux t'enseigner mon art : %s. On n'apprend que deux métiers ; on peut en oublier un pour en changer.", nm),
                new Bouton[] { new Bouton("Apprendre : " + nm, () => C_metiers.metier_apprendre(m)), fermer }, 2);
    }
}
