/*
 * Builds one procedural 3D template per enemy species, spawns enemies from a fixed pool and runs
 * their behaviour, combat, animation, projectiles and crypte boss fights each frame, then draws
 * them with their health labels. ennemis_init must run first: it fills gab and the chev_* node
 * indices, and ennemi_creer copies a template model into a free J.ennemis slot. ennemis_maj sends
 * each active enemy to one update routine by state and species, then applies impact shake, entrave
 * and separation from the archer. After that it advances the shared traits and dalles pools, which
 * ennemis_dessiner and ennemis_etiquettes read back for drawing.
 */
using UnityEngine;

public static partial class C_ennemis {
  /// <summary>
  /// Health multiplier for non-boss enemies flagged as in an instance. A level-7 grey wolf with 210
  /// HP becomes floor(210 × 1.5 + 0.5) = 315.
  /// </summary>
  const float INST_PV = 1.5f;
  /// <summary>
  /// Multiplier that degats_de applies to instance enemies, after the level and chief factors and
  /// before the chef-5 second-life bonus.
  /// </summary>
  const float INST_DEGATS = 1.3f;
  /// <summary>
  /// Health of the first BOSS entry. ennemi_fixer_niveau uses it instead of the level formula for
  /// that boss.
  /// </summary>
  const int BREHUS_PV = 4800;
  /// <summary>
  /// Length in seconds of an impact shake at force 1 on an ordinary enemy. ennemi_secouer scales
  /// it, and appliquer_secousse measures elapsed time against it.
  /// </summary>
  const float DUREE_SECOUSSE = 0.38f;
  /// <summary>
  /// Seconds from a slab's spawn to its impact. The warning ring is drawn until then, and the
  /// falling slab appears only in the last 0.3 s.
  /// </summary>
  const float DALLE_ALERTE = 1.7f;

  /// <summary>
  /// Number of J.ennemis slots that every loop here scans. ennemi_creer returns null once all of
  /// them are active.
  /// </summary>
  const int ENNEMIS_MAX = 640;
  // espèces
  public const int SANGLIER = 0, GOBELIN = 1, LOUP_GRIS = 2, BRIGAND = 3, SQUELETTE = 4, SQUELETTE_ARCHER = 5,
    GARDIEN_OS = 6, BREHUS = 7, ESPRIT_LOUP = 8, OURS = 9, CHEVALIER = 10, ACCOLON = 11;
  /// <summary>
  /// Family shared by SQUELETTE, SQUELETTE_ARCHER, GARDIEN_OS and BREHUS. alerter_famille links
  /// enemies through this value, and maj_mort uses it to pick the collapse animation.
  /// </summary>
  const int FAM_MORTS = 4;
  // états
  public const int E_IDLE = 0, E_WANDER = 1, E_CHARGE = 2, E_FLEE = 3, E_IDLE_HOSTILE = 4, E_WANDER_HOSTILE = 5,
    E_AGGRO = 6, E_RETURN = 7, E_DYING = 8;
  // sons
  const int SON_TIR = 0, SON_IMPACT = 2, SON_LOUP = 17, SON_FRAPPE = 23, SON_DALLE = 25, SON_APPEL = 26,
    SON_BOSS = 27, SON_RELEVE = 31;
  /// <summary>
  /// Hit type that maj_esprit passes to C_archer.archer_toucher for the spirit wolf's bite.
  /// </summary>
  const int TOUCHE_MORSURE = 1;

  /// <summary>
  /// Meshes and materials for chief decorations. Each group is built on the first call of its
  /// decorating function, then shared by every later elite that uses it.
  /// </summary>
  static Maillage parer_alpha_anneau;
  static Maillage parer_alpha_pointe;
  static Materiau parer_alpha_fer;
  static Maillage parer_gaudin_chaperon;
  static Maillage parer_gaudin_plume;
  static Materiau parer_gaudin_rouge;
  static Materiau parer_gaudin_noir;
  static Maillage parer_ossian_heaume;
  static Maillage parer_ossian_cimier;
  static Materiau parer_ossian_fer;
  static Materiau parer_ossian_rouge;
  static Maillage parer_vert_chev;
  static Maillage parer_vert_hampe;
  static Maillage parer_vert_fer;
  static Maillage parer_vert_dos;
  static Maillage parer_vert_feuille;
  static Maillage parer_vert_baie;
  static Materiau parer_vert_m_chev;
  static Materiau parer_vert_m_bois;
  static Materiau parer_vert_m_fer;
  static Materiau parer_vert_m_houx;
  static Materiau parer_vert_m_baie;
  static Maillage ennemi_creer_elite_cercle;
  static Maillage ennemi_creer_elite_pointe;
  static Materiau ennemi_creer_elite_m;
  static Maillage ennemi_creer_elite_couronne;
  static Maillage ennemi_creer_elite_fleuron;
  static Materiau ennemi_creer_elite_or;
  static Maillage ennemi_creer_elite_calotte;
  static Maillage ennemi_creer_elite_corne;
  static Maillage ennemi_creer_elite_trait;
  static Materiau ennemi_creer_elite_fer;
  static Materiau ennemi_creer_elite_os;
  static Materiau ennemi_creer_elite_peinture;
  /// <summary>
  /// Arrow, warning-ring and slab resources built once by preparer_maillages. A null m_trait marks
  /// them as not yet built.
  /// </summary>
  static Maillage m_trait;
  static Materiau mt_trait;
  static Maillage m_anneau;
  static Maillage m_dalle;
  static Materiau mt_anneau;
  static Materiau mt_dalle;

  // --- outils ------------------------------------------------------------------
  static float hasard() { return (J.hasard_u32(ref graine_globale) & 0xFFFFFFu) / 16777216f; }
  /// <summary>
  /// Uniform value in [a, b). For example, hasard_entre(1, 4) gives an idle timer from 1 s up to
  /// just under 4 s.
  /// </summary>
  static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }
  /// <summary>
  /// Level scaling for health and damage: 1 at level 1, plus 0.3 per level, so level 10 gives 3.7
  /// and level 20 gives 6.7.
  /// </summary>
  static float facteur(int n) { return 1 + 0.3f * (n - 1); }
  static Materiau M(float r, float g, float b) { return J.mat_uni(J.RVB(r, g, b)); }
  /// <summary>
  /// Writes the fur texture settings into the material passed in and returns that same object.
  /// Callers therefore pass a material built just for this purpose.
  /// </summary>
  static Materiau pelage(Materiau m, float echelle) {
    m.repere_objet = true; m.tex = 25; m.tex_echelle = echelle; m.tex_relief = 1.4f; m.tex_teinte = 0.5f;
    return m;
  }
  /// <summary>
  /// flash_de and eclat_de copy a skin, add a red or golden emission to the copy and register it.
  /// ennemis_dessiner swaps the species skin for one of these copies while e.flash or e.eclat is
  /// running.
  /// </summary>
  static Materiau flash_de(Materiau m) { Materiau c = m.Clone(); c.emission = J.RVB(0.3f, 0.01f, 0.005f); return J.nouveau_mat(c); }
  static Materiau eclat_de(Materiau m) { Materiau c = m.Clone(); c.emission = J.RVB(0.75f, 0.55f, 0.12f); return J.nouveau_mat(c); }

  /// <summary>Racine, pivot de réaction et corps d'un gabarit ; articulations à -1.</summary>
  static int debut_gabarit(Gabarit G) {
    Modele m = G.mo;
    // The root pivot is created before any other node of the template. ennemi_creer and
    // ennemi_creer_elite scale node 0 to enlarge the whole figure.
    int racine = J.mo_pivot(m, -1, J.V3(0, 0, 0));
    // The reaction pivot sits between the root and the body. appliquer_secousse and maj_mort tilt
    // and lower it, which moves the whole figure while the gait code keeps driving corps
    // underneath.
    G.reaction = J.mo_pivot(m, racine, J.V3(0, 0, 0));
    // -1 marks a missing joint. ennemis_init, the animations and the fall all test for it before
    // touching knees, elbows or hocks. The pattes array is not reset here.
    G.genou_g = G.genou_d = G.coude_g = G.coude_d = -1;
    for (int k = 0; k < 4; k++) G.jarrets[k] = -1;
    // Returns the body pivot, where each species attaches its trunk, head and limbs.
    return G.corps = J.mo_pivot(m, G.reaction, J.V3(0, 0, 0));
  }

  // --- gabarits ----------------------------------------------------------------
  static void gabarit_sanglier() {
    // Template for SANGLIER. It sets up the fur with its flash and glow copies, then builds the
    // trunk, a head carrying snout, tusks, eyes and ears, four two-part legs and a tail.
    Gabarit g = gab[SANGLIER];
    Modele m = g.mo;
    Materiau poil = pelage(J.mat_motif(J.mat_tache(J.RVB(0.42f, 0.3f, 0.22f), 9f, 0.3f, true), 4, 9f), 2.2f);
    // All three skin fields must refer to the material used on the fur pieces, because drawing
    // replaces exactly that material.
    g.peau = poil; g.peau_flash = flash_de(poil); g.peau_eclat = eclat_de(poil);
    Materiau crin = pelage(J.mat_motif(M(0.13f, 0.1f, 0.08f), 4, 14f), 2.8f);
    Materiau groin = M(0.36f, 0.25f, 0.23f);
    Materiau ivoire = M(0.9f, 0.86f, 0.76f);
    Materiau sabot = M(0.08f, 0.07f, 0.06f);
    Materiau oeil = M(0.04f, 0.03f, 0.03f);
    oeil.brillant = true;
    int corps = debut_gabarit(g);
    int tronc = J.mo_piece(m, corps, J.envoyer(J.PROFIL(40, 8, new float[][] { J.K(-0.62f, 0.05f, 0.05f, 0.05f, 0), J.K(-0.56f, 0.18f, 0.17f, 0.2f, 0),
      J.K(-0.38f, 0.25f, 0.25f, 0.27f, 0), J.K(-0.08f, 0.27f, 0.27f, 0.31f, 0), J.K(0.22f, 0.28f, 0.26f, 0.37f, 0), J.K(0.42f, 0.24f, 0.22f, 0.31f, 0),
      J.K(0.56f, 0.16f, 0.15f, 0.19f, 0) })), poil, J.V3(0, 0.6f, 0));
    // The trunk profile is turned a quarter turn about x, so it lies along the animal's length.
    J.N(m, tronc).rot.x = J.HALF_PI;
    int criniere = J.mo_piece(m, corps, J.envoyer(J.c_ellipsoide(0.06f, 0.08f, 0.5f, 24)), crin, J.V3(0, 0.94f, 0.08f));
    J.N(m, criniere).rot.x = 0.12f;
    int tete = g.tete = J.mo_pivot(m, corps, J.V3(0, 0.66f, 0.5f));
    int hure = J.mo_piece(m, tete, J.envoyer(J.PROFIL(40, 8, new float[][] { J.K(0, 0.17f, 0.16f, 0.2f, 0), J.K(0.14f, 0.15f, 0.14f, 0.16f, 0),
      J.K(0.28f, 0.1f, 0.09f, 0.1f, 0), J.K(0.4f, 0.07f, 0.065f, 0.065f, 0), J.K(0.44f, 0.068f, 0.062f, 0.062f, 0) })), poil, J.V3(0, 0, 0));
    // 1.9207964 equals HALF_PI plus 0.35, so the snout profile points 0.35 rad lower than the
    // level trunk.
    J.N(m, hure).rot.x = 1.9207964f;
    v3 nez = J.V3(0, -0.15f, 0.41f);
    int disque = J.mo_piece(m, tete, J.envoyer(J.c_ellipsoide(0.07f, 0.06f, 0.025f, 20)), groin, nez);
    J.N(m, disque).rot.x = 0.35f;
    Maillage narine = J.envoyer(J.c_ellipsoide(0.012f, 0.016f, 0.01f, 10));
    Maillage defense = J.envoyer(J.PROFIL(10, 4, new float[][] { J.K(0, 0.014f, 0.014f, 0.014f, 0), J.K(0.06f, 0.01f, 0.01f, 0.01f, 0), J.K(0.1f, 0.003f, 0.003f, 0.003f, 0) }));
    Maillage globe = J.envoyer(J.c_ellipsoide(0.017f, 0.017f, 0.012f, 12));
    Maillage oreille = J.envoyer(J.c_ellipsoide(0.045f, 0.08f, 0.018f, 14));
    // s mirrors each pair of parts across x; k = 0 builds the -x side. Nostrils, tusks, eyes and
    // ears are placed relative to nez or to the head pivot.
    for (int k = 0; k < 2; k++) {
      float s = k != 0 ? 1 : -1;
      int n = J.mo_piece(m, tete, narine, sabot, J.add3(nez, J.V3(s * 0.025f, 0, 0.02f)));
      J.N(m, n).rot.x = 0.35f;
      int d = J.mo_piece(m, tete, defense, ivoire, J.V3(s * 0.065f, -0.14f, 0.32f));
      J.N(m, d).rot = J.V3(-0.5f, 0, -s * 0.5f);
      int o = J.mo_piece(m, tete, globe, oeil, J.V3(s * 0.12f, 0.05f, 0.16f));
      J.N(m, o).rot.y = s * 0.6f;
      int r = J.mo_piece(m, tete, oreille, poil, J.V3(s * 0.11f, 0.17f, 0));
      J.N(m, r).rot = J.V3(-0.4f, s * 0.4f, -s * 0.5f);
    }
    Maillage cuisse = J.envoyer(J.PROFIL(20, 5, new float[][] { J.K(-0.26f, 0.042f, 0.048f, 0.048f, 0), J.K(-0.2f, 0.05f, 0.06f, 0.06f, 0),
      J.K(-0.05f, 0.075f, 0.085f, 0.085f, 0), J.K(0.04f, 0.08f, 0.09f, 0.09f, 0) }));
    Maillage canon = J.envoyer(J.PROFIL(16, 4, new float[][] { J.K(-0.25f, 0.028f, 0.032f, 0.032f, 0), J.K(-0.14f, 0.033f, 0.037f, 0.037f, 0),
      J.K(-0.02f, 0.042f, 0.047f, 0.047f, 0), J.K(0.03f, 0.036f, 0.04f, 0.04f, 0) }));
    Maillage onglon = J.envoyer(J.c_ellipsoide(0.034f, 0.03f, 0.04f, 12));
    // The hip positions come from gabarit_sanglier_pp, front pair first. The hock pivot hangs 0.22
    // below the hip, at the thigh's lower end. Both indices are stored for anim_quadrupede and
    // maj_mort.
    for (int p = 0; p < 4; p++) {
      int patte = g.pattes[p] = J.mo_pivot(m, corps, gabarit_sanglier_pp[p]);
      J.mo_piece(m, patte, cuisse, poil, J.V3(0, 0, 0));
      int jarret = g.jarrets[p] = J.mo_pivot(m, patte, J.V3(0, -0.22f, 0));
      J.mo_piece(m, jarret, canon, poil, J.V3(0, 0, 0));
      J.mo_piece(m, jarret, onglon, sabot, J.V3(0, -0.25f, 0.01f));
    }
    // The tail pivot is stored in g.queue, which anim_quadrupede swings about z. The whip piece is
    // tilted 0.4 rad under it.
    int queue = g.queue = J.mo_pivot(m, corps, J.V3(0, 0.78f, -0.6f));
    int fouet = J.mo_piece(m, queue, J.envoyer(J.PROFIL(8, 3, new float[][] { J.K(-0.22f, 0.008f, 0.008f, 0.008f, 0), J.K(0, 0.016f, 0.016f, 0.016f, 0) })), crin, J.V3(0, 0, 0));
    J.N(m, fouet).rot.x = 0.4f;
  }

  static void gabarit_gobelin() {
    // Template for GOBELIN. It builds two legs with knee pivots, a loincloth, a torso and vest
    // tilted forward, and a head with nose, glowing eyes, ears and tusks. It adds two arms with
    // elbows and a nailed club hung from the right elbow.
    Gabarit g = gab[GOBELIN];
    Modele m = g.mo;
    Materiau peau = J.mat_tache(J.RVB(0.36f, 0.56f, 0.18f), 10f, 0.3f, true);
    g.peau = peau; g.peau_flash = flash_de(peau); g.peau_eclat = eclat_de(peau);
    Materiau cuir = J.mat_motif(M(0.32f, 0.2f, 0.1f), 2, 7f);
    Materiau pagne = J.mat_motif(J.mat_tache(J.RVB(0.45f, 0.3f, 0.14f), 12f, 0.2f, true), 1, 8f);
    Materiau bois = J.mat_tache(J.RVB(0.36f, 0.24f, 0.14f), 14f, 0.45f, true);
    Materiau os = M(0.9f, 0.86f, 0.72f);
    Materiau mj = J.mat_simple(J.RVB(1f, 0.85f, 0.1f));
    // The emission is set before nouveau_mat registers the eye material, so the registered eyes
    // glow.
    mj.emission = J.RVB(1.2f, 0.55f, 0f);
    Materiau yeux = J.nouveau_mat(mj);
    int corps = debut_gabarit(g);
    Maillage cuisse = J.envoyer(J.PROFIL(16, 4, new float[][] { J.K(-0.25f, 0.052f, 0.06f, 0.058f, 0), J.K(-0.12f, 0.07f, 0.07f, 0.07f, 0), J.K(0.02f, 0.085f, 0.085f, 0.085f, 0) }));
    Maillage mollet = J.envoyer(J.PROFIL(16, 4, new float[][] { J.K(-0.24f, 0.04f, 0.05f, 0.045f, 0), J.K(-0.08f, 0.05f, 0.06f, 0.07f, 0), J.K(0.02f, 0.054f, 0.06f, 0.06f, 0) }));
    Maillage pied = J.envoyer(J.c_ellipsoide(0.055f, 0.035f, 0.12f, 14));
    // Here k = 0 gives s = +1, and the +x side is stored as the left leg. The arm loop below uses
    // the same convention.
    for (int k = 0; k < 2; k++) {
      float s = k != 0 ? -1 : 1;
      int hanche = J.mo_pivot(m, corps, J.V3(0.11f * s, 0.5f, 0));
      J.mo_piece(m, hanche, cuisse, peau, J.V3(0, 0, 0));
      int genou = J.mo_pivot(m, hanche, J.V3(0, -0.23f, 0));
      J.mo_piece(m, genou, mollet, peau, J.V3(0, 0, 0));
      int p = J.mo_piece(m, genou, pied, peau, J.V3(0, -0.24f, 0.05f));
      J.N(m, p).rot.y = 0.25f * s;
      if (s > 0) { g.jambe_g = hanche; g.genou_g = genou; }
      else { g.jambe_d = hanche; g.genou_d = genou; }
    }
    J.mo_piece(m, corps, J.envoyer(J.PROFIL(20, 3, new float[][] { J.K(-0.12f, 0.2f, 0.17f, 0.17f, 0), J.K(0.05f, 0.17f, 0.14f, 0.14f, 0) })), pagne, J.V3(0, 0.55f, 0));
    int torse = J.mo_piece(m, corps, J.envoyer(J.PROFIL(24, 5, new float[][] { J.K(0, 0.17f, 0.15f, 0.14f, 0), J.K(0.15f, 0.21f, 0.2f, 0.15f, 0),
      J.K(0.32f, 0.22f, 0.17f, 0.16f, 0), J.K(0.45f, 0.18f, 0.13f, 0.14f, 0), J.K(0.52f, 0.1f, 0.09f, 0.1f, 0) })), peau, J.V3(0, 0.55f, 0));
    // The torso and the vest share the same 0.25 rad tilt, so the vest stays flat on the torso.
    J.N(m, torse).rot.x = 0.25f;
    int gilet = J.mo_piece(m, corps, J.envoyer(J.PROFIL(24, 3, new float[][] { J.K(0.2f, 0.225f, 0, 0.17f, 0), J.K(0.46f, 0.19f, 0, 0.15f, 0) })), cuir, J.V3(0, 0.55f, -0.01f));
    J.N(m, gilet).rot.x = 0.25f;
    int tete = g.tete = J.mo_pivot(m, corps, J.V3(0, 1.08f, 0.12f));
    J.mo_piece(m, tete, J.envoyer(J.c_ellipsoide(0.17f, 0.15f, 0.16f, 24)), peau, J.V3(0, 0, 0));
    J.mo_piece(m, tete, J.envoyer(J.c_ellipsoide(0.12f, 0.07f, 0.11f, 20)), peau, J.V3(0, -0.09f, 0.05f));
    int nez = J.mo_piece(m, tete, J.envoyer(J.PROFIL(12, 4, new float[][] { J.K(0, 0.035f, 0.035f, 0.035f, 0), J.K(0.08f, 0.025f, 0.025f, 0.025f, 0),
      J.K(0.15f, 0.008f, 0.008f, 0.008f, 0) })), peau, J.V3(0, -0.01f, 0.15f));
    // 1.8707964 is HALF_PI plus 0.3. The nose profile points forward and slightly down from the
    // head.
    J.N(m, nez).rot.x = 1.8707964f;
    Maillage globe = J.envoyer(J.c_ellipsoide(0.028f, 0.022f, 0.015f, 12));
    Maillage sourcil = J.envoyer(J.c_ellipsoide(0.04f, 0.012f, 0.02f, 10));
    Maillage oreille = J.envoyer(J.PROFIL(12, 4, new float[][] { J.K(0, 0.05f, 0.015f, 0.015f, 0), J.K(0.12f, 0.035f, 0.01f, 0.01f, 0), J.K(0.26f, 0.004f, 0.004f, 0.004f, 0) }));
    Maillage croc = J.envoyer(J.PROFIL(8, 2, new float[][] { J.K(0, 0.01f, 0.01f, 0.01f, 0), J.K(0.04f, 0.002f, 0.002f, 0.002f, 0) }));
    Materiau m_sourcil = M(0.2f, 0.3f, 0.08f);
    for (int k = 0; k < 2; k++) {
      float s = k != 0 ? 1 : -1;
      int o = J.mo_piece(m, tete, globe, yeux, J.V3(s * 0.06f, 0.03f, 0.14f));
      J.N(m, o).rot.z = s * 0.3f;
      J.mo_piece(m, tete, sourcil, m_sourcil, J.V3(s * 0.06f, 0.065f, 0.14f));
      int r = J.mo_piece(m, tete, oreille, peau, J.V3(s * 0.15f, 0.03f, -0.02f));
      J.N(m, r).rot = J.V3(0, 0, -s * 1.2207963f);
      int c = J.mo_piece(m, tete, croc, os, J.V3(s * 0.05f, -0.08f, 0.13f));
      J.N(m, c).rot.z = s * 0.15f;
    }
    Maillage bras = J.envoyer(J.PROFIL(14, 4, new float[][] { J.K(-0.27f, 0.045f, 0.045f, 0.045f, 0), J.K(-0.15f, 0.055f, 0.055f, 0.055f, 0), J.K(0.03f, 0.065f, 0.065f, 0.065f, 0) }));
    Maillage avant_bras = J.envoyer(J.PROFIL(14, 4, new float[][] { J.K(-0.25f, 0.035f, 0.035f, 0.035f, 0), J.K(-0.1f, 0.048f, 0.048f, 0.048f, 0), J.K(0.02f, 0.048f, 0.048f, 0.048f, 0) }));
    Maillage coude_m = J.envoyer(J.c_ellipsoide(0.047f, 0.047f, 0.047f, 10));
    Maillage main = J.envoyer(J.c_ellipsoide(0.055f, 0.06f, 0.05f, 12));
    for (int k = 0; k < 2; k++) {
      float s = k != 0 ? -1 : 1;
      int epaule = J.mo_pivot(m, corps, J.V3(0.22f * s, 0.98f, 0.06f));
      J.mo_piece(m, epaule, bras, peau, J.V3(0, 0, 0));
      int coude = J.mo_pivot(m, epaule, J.V3(0, -0.26f, 0));
      J.mo_piece(m, coude, coude_m, peau, J.V3(0, 0, 0));
      J.mo_piece(m, coude, avant_bras, peau, J.V3(0, 0, 0));
      J.mo_piece(m, coude, main, peau, J.V3(0, -0.27f, 0.01f));
      if (s > 0) { g.bras_g = epaule; g.coude_g = coude; }
      else { g.bras_d = epaule; g.coude_d = coude; }
    }
    // le gourdin clouté
    int gourdin = J.mo_pivot(m, g.coude_d, J.V3(0, -0.27f, 0.02f));
    // The club pivot hangs from the right elbow, so it follows the forearm through the strike
    // curve in anim_bipede. It is tilted 0.2 rad short of a quarter turn.
    J.N(m, gourdin).rot.x = 1.3707963f;
    J.mo_piece(m, gourdin, J.envoyer(J.PROFIL(12, 4, new float[][] { J.K(-0.08f, 0.025f, 0.025f, 0.025f, 0), J.K(0.3f, 0.035f, 0.035f, 0.035f, 0),
      J.K(0.5f, 0.07f, 0.07f, 0.07f, 0), J.K(0.62f, 0.075f, 0.075f, 0.075f, 0), J.K(0.66f, 0.04f, 0.04f, 0.04f, 0) })), bois, J.V3(0, 0, 0));
    Maillage clou = J.envoyer(J.PROFIL(6, 2, new float[][] { J.K(0, 0.012f, 0.012f, 0.012f, 0), J.K(0.05f, 0.002f, 0.002f, 0.002f, 0) }));
    // Three nails, 5 cm apart along the head of the club, each turned 2.1 rad around the shaft
    // from the one before.
    for (int k = 0; k < 3; k++) {
      int c = J.mo_piece(m, gourdin, clou, os, J.V3(0, 0.52f + k * 0.05f, 0));
      J.N(m, c).rot = J.V3(0, k * 2.1f, J.HALF_PI);
    }
  }

  /// <summary>
  /// Shared by LOUP_GRIS and ESPRIT_LOUP. The spirit only swaps the coat, light and dark fur and
  /// eye colours for pale emissive ones. Both species therefore get the same nodes, legs and tail
  /// for the animation and hit code.
  /// </summary>
  static void gabarit_loup(int espece) {
    Gabarit g = gab[espece];
    Modele m = g.mo;
    bool esprit = espece == ESPRIT_LOUP;
    Materiau poil = pelage(J.mat_motif(J.mat_tache(esprit ? J.RVB(0.62f, 0.86f, 0.82f) : J.RVB(0.47f, 0.46f, 0.44f), 9f, 0.35f, true), 4, 10f), 1.8f);
    // The emission is set before flash_de and eclat_de copy the coat, so the spirit's swap
    // materials glow as well.
    if (esprit) poil.emission = J.RVB(0.12f, 0.32f, 0.28f);
    g.peau = poil; g.peau_flash = flash_de(poil); g.peau_eclat = eclat_de(poil);
    Materiau clair = pelage(J.mat_motif(M(0.74f, 0.72f, 0.68f), 4, 12f), 2.2f);
    Materiau sombre = pelage(J.mat_motif(M(0.2f, 0.19f, 0.18f), 4, 12f), 2.2f);
    if (esprit) {
      clair = pelage(J.mat_motif(M(0.85f, 0.97f, 0.94f), 4, 12f), 2.2f);
      clair.emission = J.RVB(0.2f, 0.4f, 0.36f);
      sombre = pelage(J.mat_motif(M(0.35f, 0.6f, 0.58f), 4, 12f), 2.2f);
      sombre.emission = J.RVB(0.06f, 0.2f, 0.18f);
    }
    Materiau truffe = M(0.05f, 0.05f, 0.05f);
    truffe.brillant = true;
    Materiau mo = J.mat_simple(esprit ? J.RVB(0.4f, 1f, 0.6f) : J.RVB(1f, 0.8f, 0.2f));
    mo.emission = esprit ? J.RVB(0.6f, 1.6f, 0.8f) : J.RVB(0.5f, 0.32f, 0.04f);
    mo.brillant = true;
    Materiau yeux = J.nouveau_mat(mo);
    Materiau dents = M(0.95f, 0.93f, 0.85f);
    int corps = debut_gabarit(g);
    int tronc = J.mo_piece(m, corps, J.envoyer(J.PROFIL(32, 8, new float[][] { J.K(-0.62f, 0.04f, 0.04f, 0.04f, 0), J.K(-0.54f, 0.14f, 0.14f, 0.15f, 0),
      J.K(-0.3f, 0.17f, 0.15f, 0.18f, 0), J.K(0, 0.18f, 0.16f, 0.19f, 0), J.K(0.24f, 0.21f, 0.21f, 0.21f, 0), J.K(0.42f, 0.19f, 0.19f, 0.2f, 0),
      J.K(0.56f, 0.12f, 0.12f, 0.12f, 0) })), poil, J.V3(0, 0.66f, 0));
    // The trunk profile is laid a quarter turn about x, as for the boar.
    J.N(m, tronc).rot.x = J.HALF_PI;
    J.mo_piece(m, corps, J.envoyer(J.c_ellipsoide(0.19f, 0.2f, 0.17f, 18)), clair, J.V3(0, 0.74f, 0.4f));
    J.mo_piece(m, corps, J.envoyer(J.c_ellipsoide(0.07f, 0.06f, 0.42f, 16)), sombre, J.V3(0, 0.84f, -0.05f));
    int tete = g.tete = J.mo_pivot(m, corps, J.V3(0, 0.82f, 0.56f));
    J.mo_piece(m, tete, J.envoyer(J.c_ellipsoide(0.12f, 0.11f, 0.14f, 18)), poil, J.V3(0, 0, 0));
    int museau = J.mo_piece(m, tete, J.envoyer(J.PROFIL(16, 4, new float[][] { J.K(0, 0.065f, 0.06f, 0.055f, 0), J.K(0.12f, 0.05f, 0.045f, 0.045f, 0),
      J.K(0.21f, 0.03f, 0.028f, 0.03f, 0) })), clair, J.V3(0, -0.035f, 0.1f));
    J.N(m, museau).rot.x = 1.6707964f;
    J.mo_piece(m, tete, J.envoyer(J.c_ellipsoide(0.024f, 0.019f, 0.018f, 10)), truffe, J.V3(0, -0.045f, 0.31f));
    Maillage globe = J.envoyer(J.c_ellipsoide(0.02f, 0.014f, 0.01f, 10));
    Maillage oreille = J.envoyer(J.PROFIL(8, 3, new float[][] { J.K(0, 0.04f, 0.018f, 0.018f, 0), J.K(0.09f, 0.02f, 0.01f, 0.01f, 0), J.K(0.13f, 0.003f, 0.003f, 0.003f, 0) }));
    Maillage croc = J.envoyer(J.PROFIL(6, 2, new float[][] { J.K(0, 0.007f, 0.007f, 0.007f, 0), J.K(0.035f, 0.001f, 0.001f, 0.001f, 0) }));
    for (int k = 0; k < 2; k++) {
      float s = k != 0 ? 1 : -1;
      int o = J.mo_piece(m, tete, globe, yeux, J.V3(s * 0.055f, 0.03f, 0.115f));
      J.N(m, o).rot.y = s * 0.4f;
      int r = J.mo_piece(m, tete, oreille, poil, J.V3(s * 0.065f, 0.085f, -0.03f));
      J.N(m, r).rot = J.V3(-0.15f, 0, -s * 0.3f);
      int c = J.mo_piece(m, tete, croc, dents, J.V3(s * 0.024f, -0.07f, 0.24f));
      // Each fang is turned half a turn about x, so its profile points downward from the muzzle.
      J.N(m, c).rot.x = J.PI;
    }
    Maillage cuisse = J.envoyer(J.PROFIL(16, 4, new float[][] { J.K(-0.31f, 0.03f, 0.036f, 0.036f, 0), J.K(-0.22f, 0.038f, 0.045f, 0.045f, 0),
      J.K(-0.04f, 0.06f, 0.07f, 0.07f, 0), J.K(0.05f, 0.07f, 0.08f, 0.08f, 0) }));
    Maillage canon = J.envoyer(J.PROFIL(16, 4, new float[][] { J.K(-0.3f, 0.023f, 0.027f, 0.027f, 0), J.K(-0.15f, 0.027f, 0.03f, 0.03f, 0),
      J.K(-0.02f, 0.032f, 0.037f, 0.037f, 0), J.K(0.03f, 0.028f, 0.032f, 0.032f, 0) }));
    Maillage pied = J.envoyer(J.c_ellipsoide(0.038f, 0.024f, 0.052f, 10));
    for (int p = 0; p < 4; p++) {
      // Hip positions come from gabarit_loup_pp, front pair first. Each hock hangs 0.28 below its
      // hip, and the paw uses the dark fur.
      int patte = g.pattes[p] = J.mo_pivot(m, corps, gabarit_loup_pp[p]);
      J.mo_piece(m, patte, cuisse, poil, J.V3(0, 0, 0));
      int jarret = g.jarrets[p] = J.mo_pivot(m, patte, J.V3(0, -0.28f, 0));
      J.mo_piece(m, jarret, canon, poil, J.V3(0, 0, 0));
      J.mo_piece(m, jarret, pied, sombre, J.V3(0, -0.3f, 0.025f));
    }
    int queue = g.queue = J.mo_pivot(m, corps, J.V3(0, 0.78f, -0.6f));
    int fouet = J.mo_piece(m, queue, J.envoyer(J.PROFIL(10, 4, new float[][] { J.K(-0.46f, 0.02f, 0.02f, 0.02f, 0), J.K(-0.36f, 0.055f, 0.055f, 0.055f, 0),
      J.K(-0.16f, 0.06f, 0.06f, 0.06f, 0), J.K(0, 0.03f, 0.03f, 0.03f, 0) })), poil, J.V3(0, 0, 0));
    J.N(m, fouet).rot.x = 0.75f;
  }

  /// <summary>Épée tenue en main (longueur > 1 : épée à deux mains).</summary>
  static int epee(Modele mo, int bras, float y_main, float longueur, Materiau lame, Materiau poignee) {
    // The grip pivot sits y_main below the given elbow and is turned 0.2 rad short of a quarter
    // turn. The returned index lets gabarit_chevalier record the weapon in chev_arme so parer_vert
    // can hide it.
    int p = J.mo_pivot(mo, bras, J.V3(0, y_main, 0.02f));
    J.N(mo, p).rot.x = 1.3707963f;
    // The blade box is centred at 0.12 + longueur / 2, so its base sits at 0.12, just above the
    // guard at 0.11. A length above 1 widens the blade by 1.4.
    J.mo_piece(mo, p, J.envoyer(J.c_boite(J.V3(0.05f * (longueur > 1 ? 1.4f : 1f), longueur, 0.014f))), lame, J.V3(0, 0.12f + longueur / 2, 0));
    J.mo_piece(mo, p, J.envoyer(J.c_boite(J.V3(longueur > 1 ? 0.34f : 0.2f, 0.035f, 0.035f))), lame, J.V3(0, 0.11f, 0));
    // Two-handed grips are 0.28 long instead of 0.17, and their pommel sits lower (-0.18 instead
    // of -0.07), below the longer handle.
    J.mo_piece(mo, p, J.envoyer(J.c_cylindre(0.018f, 0.02f, longueur > 1 ? 0.28f : 0.17f, 8, true)), poignee, J.V3(0, longueur > 1 ? -0.03f : 0.02f, 0));
    J.mo_piece(mo, p, J.envoyer(J.c_ellipsoide(0.03f, 0.03f, 0.03f, 10)), lame, J.V3(0, longueur > 1 ? -0.18f : -0.07f, 0));
    return p;
  }

  static void gabarit_brigand() {
    // Template for BRIGAND, a human shape. It uses relief-shaped legs, torso and arms, a head from
    // J.mo_tete with scarf and hood, hands from C_silhouette.mo_main and a one-handed sword in the
    // right hand.
    Gabarit g = gab[BRIGAND];
    Modele m = g.mo;
    Materiau mp = J.mat_simple(J.RVB(0.78f, 0.6f, 0.47f));
    mp.enveloppe = 0.6f;
    // The skin material gets its peau flag and enveloppe value before nouveau_mat registers it. It
    // is used only on the neck, while the head comes from mo_tete.
    mp.peau = true;
    Materiau chair = J.nouveau_mat(mp);
    Materiau tunique = J.mat_motif(M(0.33f, 0.23f, 0.15f), 2, 7f);
    // Hit flashes swap the tunic rather than the skin, since the tunic material covers the torso
    // and arms.
    g.peau = tunique; g.peau_flash = flash_de(tunique); g.peau_eclat = eclat_de(tunique);
    Materiau capuche = J.mat_motif(J.mat_tache(J.RVB(0.2f, 0.23f, 0.17f), 12f, 0.2f, true), 1, 7f);
    capuche.double_face = true;
    Materiau chausses = J.mat_motif(M(0.3f, 0.27f, 0.21f), 1, 9f);
    Materiau bottes = J.mat_motif(M(0.17f, 0.12f, 0.08f), 2, 8f);
    Materiau foulard = J.mat_motif(M(0.5f, 0.12f, 0.1f), 1, 10f);
    foulard.double_face = true;
    Materiau acier = J.mat_motif(M(0.62f, 0.64f, 0.68f), 3, 12f);
    acier.brillant = true;
    Materiau bois = M(0.3f, 0.2f, 0.12f);
    Materiau gants = J.mat_motif(M(0.22f, 0.15f, 0.1f), 2, 9f);
    int corps = debut_gabarit(g);
    Maillage cuisse = J.envoyer(J.PROFIL_RELIEF(new J.ReliefProfil(C_silhouette.relief_jambe), gabarit_brigand_CUISSE, 32, 6, new float[][] {
      J.K(-0.52f, 0.05f, 0.056f, 0.048f, 0), J.K(-0.38f, 0.06f, 0.066f, 0.058f, 0), J.K(-0.26f, 0.072f, 0.078f, 0.07f, 0),
      J.K(-0.12f, 0.085f, 0.088f, 0.086f, 0), J.K(0, 0.093f, 0.09f, 0.098f, 0), J.K(0.06f, 0.085f, 0.08f, 0.09f, 0) }));
    Maillage mollet = J.envoyer(J.PROFIL_RELIEF(new J.ReliefProfil(C_silhouette.relief_jambe), gabarit_brigand_MOLLET, 32, 6, new float[][] {
      J.K(-0.47f, 0.03f, 0.034f, 0.034f, 0), J.K(-0.36f, 0.037f, 0.04f, 0.045f, 0), J.K(-0.25f, 0.048f, 0.046f, 0.06f, 0),
      J.K(-0.14f, 0.054f, 0.05f, 0.066f, -0.004f), J.K(-0.05f, 0.052f, 0.052f, 0.054f, 0), J.K(0.02f, 0.05f, 0.054f, 0.048f, 0) }));
    Maillage tige = J.envoyer(J.PROFIL(24, 4, new float[][] { J.K(-0.49f, 0.05f, 0.055f, 0.052f, 0), J.K(-0.4f, 0.052f, 0.056f, 0.056f, 0),
      J.K(-0.26f, 0.064f, 0.064f, 0.078f, 0), J.K(-0.16f, 0.072f, 0.07f, 0.084f, -0.004f) }));
    Maillage rotule = J.envoyer(J.c_ellipsoide(0.049f, 0.055f, 0.052f, 16));
    Maillage pied = J.envoyer(J.PROFIL(24, 5, new float[][] { J.K(-0.075f, 0.02f, 0.024f, 0.018f, 0), J.K(-0.05f, 0.033f, 0.037f, 0.036f, 0),
      J.K(0.02f, 0.04f, 0.038f, 0.046f, 0), J.K(0.1f, 0.05f, 0.04f, 0.026f, 0), J.K(0.165f, 0.04f, 0.037f, 0.016f, 0), J.K(0.185f, 0.014f, 0.022f, 0.008f, 0) }));
    for (int k = 0; k < 2; k++) {
      float s = k != 0 ? -1 : 1;
      int hanche = J.mo_pivot(m, corps, J.V3(0.1f * s, 0.98f, 0));
      J.mo_piece(m, hanche, cuisse, chausses, J.V3(0, 0, 0));
      int genou = J.mo_pivot(m, hanche, J.V3(0, -0.47f, 0));
      J.mo_piece(m, genou, rotule, chausses, J.V3(0, 0.005f, 0.006f));
      J.mo_piece(m, genou, mollet, chausses, J.V3(0, 0, 0));
      J.mo_piece(m, genou, tige, bottes, J.V3(0, 0, 0));
      int p = J.mo_piece(m, genou, pied, bottes, J.V3(0, -0.47f, 0));
      J.N(m, p).rot.x = J.HALF_PI;
      if (s > 0) { g.jambe_g = hanche; g.genou_g = genou; }
      else { g.jambe_d = hanche; g.genou_d = genou; }
    }
    J.mo_piece(m, corps, J.envoyer(J.PROFIL_RELIEF(new J.ReliefProfil(C_silhouette.relief_torse), gabarit_brigand_HOMME, 48, 6, new float[][] {
      J.K(-0.1f, 0.158f, 0.104f, 0.118f, 0), J.K(0, 0.166f, 0.108f, 0.122f, 0), J.K(0.12f, 0.146f, 0.096f, 0.1f, 0),
      J.K(0.24f, 0.162f, 0.112f, 0.106f, 0.005f), J.K(0.36f, 0.185f, 0.127f, 0.112f, 0.01f), J.K(0.47f, 0.2f, 0.125f, 0.112f, 0.008f),
      J.K(0.55f, 0.2f, 0.11f, 0.102f, 0), J.K(0.6f, 0.2f, 0.096f, 0.092f, 0), J.K(0.64f, 0.18f, 0.082f, 0.082f, 0),
      J.K(0.68f, 0.124f, 0.07f, 0.07f, 0), J.K(0.72f, 0.076f, 0.06f, 0.06f, 0), J.K(0.745f, 0.062f, 0.056f, 0.056f, 0) })), tunique, J.V3(0, 0.98f, 0));
    J.mo_piece(m, corps, J.envoyer(J.PROFIL(32, 2, new float[][] { J.K(0.08f, 0.162f, 0.112f, 0.118f, 0), J.K(0.15f, 0.158f, 0.108f, 0.11f, 0) })), bottes, J.V3(0, 0.98f, 0));
    J.mo_piece(m, corps, J.envoyer(J.c_boite(J.V3(0.06f, 0.05f, 0.02f))), acier, J.V3(0, 1.095f, 0.118f));
    J.mo_piece(m, corps, J.envoyer(J.PROFIL(24, 4, new float[][] { J.K(0.62f, 0.08f, 0.068f, 0.072f, 0), J.K(0.69f, 0.06f, 0.056f, 0.06f, 0),
      J.K(0.74f, 0.054f, 0.056f, 0.051f, 0.004f), J.K(0.818f, 0.051f, 0.053f, 0.049f, 0.008f) })), chair, J.V3(0, 0.98f, 0));
    // gabarit_brigand_v is a shared static, so it is cleared with J.raz before its colours are set
    // and handed to J.mo_tete.
    J.raz(gabarit_brigand_v);
    gabarit_brigand_v.peau = J.RVB(0.78f, 0.6f, 0.47f);
    gabarit_brigand_v.poil = J.RVB(0.16f, 0.11f, 0.07f);
    gabarit_brigand_v.iris = J.RVB(0.3f, 0.22f, 0.14f);
    int tete = g.tete = J.mo_tete(m, corps, gabarit_brigand_v);
    // The head node that mo_tete returns is then moved to neck height and scaled by 1.12.
    J.N(m, tete).pos = J.V3(0, 1.848f, 0.018f);
    J.N(m, tete).ech = J.V3(1.12f, 1.12f, 1.12f);
    J.mo_piece(m, tete, J.envoyer(J.c_calotte(0.09f, 0.125f, 0.112f, 1.72f, 2.75f, 24)), foulard, J.V3(0, 0, 0.004f));
    // The hood calotte is tilted back 0.75 rad. A second calotte on the body forms the collar of
    // the hood at shoulder height.
    int capuchon = J.mo_piece(m, tete, J.envoyer(J.c_calotte(0.112f, 0.13f, 0.12f, 0, 1.85f, 24)), capuche, J.V3(0, 0.012f, -0.012f));
    J.N(m, capuchon).rot.x = -0.75f;
    J.mo_piece(m, corps, J.envoyer(J.c_calotte(0.24f, 0.13f, 0.17f, 0.9f, 1.75f, 24)), capuche, J.V3(0, 1.66f, -0.01f));
    Maillage bras = J.envoyer(J.PROFIL_RELIEF(new J.ReliefProfil(C_silhouette.relief_bras), 0, 32, 6, new float[][] {
      J.K(-0.31f, 0.046f, 0.046f, 0.044f, 0), J.K(-0.25f, 0.05f, 0.054f, 0.051f, 0), J.K(-0.15f, 0.056f, 0.062f, 0.058f, 0),
      J.K(-0.06f, 0.062f, 0.061f, 0.06f, 0), J.K(0, 0.062f, 0.059f, 0.059f, 0), J.K(0.035f, 0.054f, 0.052f, 0.052f, 0),
      J.K(0.058f, 0.035f, 0.034f, 0.034f, 0), J.K(0.07f, 0.006f, 0.006f, 0.006f, 0) }));
    Maillage avant_bras = J.envoyer(J.PROFIL(24, 6, new float[][] { J.K(-0.27f, 0.028f, 0.021f, 0.021f, 0), J.K(-0.2f, 0.034f, 0.026f, 0.026f, 0),
      J.K(-0.1f, 0.046f, 0.04f, 0.038f, 0), J.K(-0.02f, 0.047f, 0.043f, 0.041f, 0), J.K(0.03f, 0.042f, 0.042f, 0.042f, 0) }));
    Maillage coude_m = J.envoyer(J.c_ellipsoide(0.046f, 0.047f, 0.046f, 12));
    for (int k = 0; k < 2; k++) {
      float s = k != 0 ? -1 : 1;
      // Shoulders sit 0.224 m out from the centre line. k = 0 again gives the +x side, stored as
      // left.
      int epaule = J.mo_pivot(m, corps, J.V3(0.224f * s, 1.552f, -0.005f));
      J.mo_piece(m, epaule, bras, tunique, J.V3(0, 0, 0));
      int coude = J.mo_pivot(m, epaule, J.V3(0, -0.3f, 0));
      J.mo_piece(m, coude, coude_m, tunique, J.V3(0, 0, 0));
      J.mo_piece(m, coude, avant_bras, gants, J.V3(0, 0, 0));
      C_silhouette.mo_main(m, coude, J.V3(0, -0.275f, 0.004f), s, s > 0 ? 0.55f : 0.9f, s > 0 ? 1.05f : J.HALF_PI, gants);
      if (s > 0) { g.bras_g = epaule; g.coude_g = coude; }
      else { g.bras_d = epaule; g.coude_d = coude; }
    }
    // A 0.78 blade takes the one-handed branch of epee, attached 0.31 below the right elbow.
    epee(m, g.coude_d, -0.31f, 0.78f, acier, bois);
  }

  static void gabarit_ours() {
    // Template for OURS. It has a large trunk with a dark hump and a chest bulge, a head with
    // muzzle, nose, ears and eyes, four heavy legs with claws on the front pair only, and a short
    // tail.
    Gabarit g = gab[OURS];
    Modele m = g.mo;
    Materiau poil = pelage(J.mat_motif(J.mat_tache(J.RVB(0.3f, 0.2f, 0.13f), 8f, 0.35f, true), 4, 7f), 1.3f);
    g.peau = poil; g.peau_flash = flash_de(poil); g.peau_eclat = eclat_de(poil);
    Materiau sombre = pelage(J.mat_motif(M(0.17f, 0.11f, 0.07f), 4, 9f), 1.5f);
    Materiau museau_m = pelage(J.mat_motif(M(0.42f, 0.31f, 0.2f), 4, 12f), 2.4f);
    Materiau truffe = M(0.04f, 0.035f, 0.03f);
    truffe.brillant = true;
    Materiau mo = J.mat_simple(J.RVB(0.25f, 0.13f, 0.05f));
    mo.brillant = true;
    Materiau yeux = J.nouveau_mat(mo);
    Materiau griffes = M(0.82f, 0.78f, 0.68f);
    int corps = debut_gabarit(g);
    int tronc = J.mo_piece(m, corps, J.envoyer(J.PROFIL(36, 8, new float[][] { J.K(-0.92f, 0.08f, 0.08f, 0.08f, 0), J.K(-0.84f, 0.3f, 0.3f, 0.3f, 0),
      J.K(-0.6f, 0.44f, 0.4f, 0.44f, 0), J.K(-0.2f, 0.47f, 0.42f, 0.47f, 0), J.K(0.2f, 0.5f, 0.44f, 0.54f, 0), J.K(0.5f, 0.48f, 0.42f, 0.52f, 0),
      J.K(0.72f, 0.36f, 0.34f, 0.36f, 0), J.K(0.86f, 0.2f, 0.2f, 0.2f, 0) })), poil, J.V3(0, 0.98f, 0));
    J.N(m, tronc).rot.x = J.HALF_PI;
    // The hump piece uses the dark fur and the chest piece the base coat. Only the base coat is
    // the swap material for hit flashes.
    J.mo_piece(m, corps, J.envoyer(J.c_ellipsoide(0.36f, 0.24f, 0.4f, 20)), sombre, J.V3(0, 1.38f, 0.32f));
    J.mo_piece(m, corps, J.envoyer(J.c_ellipsoide(0.4f, 0.34f, 0.3f, 18)), poil, J.V3(0, 1f, 0.62f));
    int tete = g.tete = J.mo_pivot(m, corps, J.V3(0, 1.18f, 0.9f));
    J.mo_piece(m, tete, J.envoyer(J.c_ellipsoide(0.24f, 0.22f, 0.24f, 20)), poil, J.V3(0, 0, 0));
    int museau = J.mo_piece(m, tete, J.envoyer(J.PROFIL(16, 4, new float[][] { J.K(0, 0.13f, 0.11f, 0.11f, 0), J.K(0.14f, 0.1f, 0.085f, 0.09f, 0),
      J.K(0.25f, 0.07f, 0.06f, 0.065f, 0) })), museau_m, J.V3(0, -0.07f, 0.14f));
    // 1.7207963 is HALF_PI plus 0.15, so the muzzle points forward and a little down.
    J.N(m, museau).rot.x = 1.7207963f;
    J.mo_piece(m, tete, J.envoyer(J.c_ellipsoide(0.045f, 0.035f, 0.03f, 12)), truffe, J.V3(0, -0.09f, 0.4f));
    Maillage oreille = J.envoyer(J.c_ellipsoide(0.06f, 0.06f, 0.025f, 12));
    Maillage globe = J.envoyer(J.c_ellipsoide(0.022f, 0.02f, 0.012f, 10));
    for (int k = 0; k < 2; k++) {
      float s = k != 0 ? 1 : -1;
      int r = J.mo_piece(m, tete, oreille, sombre, J.V3(s * 0.15f, 0.17f, -0.05f));
      J.N(m, r).rot.z = -s * 0.4f;
      int o = J.mo_piece(m, tete, globe, yeux, J.V3(s * 0.1f, 0.06f, 0.2f));
      J.N(m, o).rot.y = s * 0.5f;
    }
    Maillage cuisse = J.envoyer(J.PROFIL(18, 5, new float[][] { J.K(-0.44f, 0.1f, 0.11f, 0.11f, 0), J.K(-0.3f, 0.12f, 0.13f, 0.13f, 0),
      J.K(-0.1f, 0.16f, 0.17f, 0.17f, 0), J.K(0.05f, 0.18f, 0.19f, 0.19f, 0) }));
    Maillage canon = J.envoyer(J.PROFIL(16, 4, new float[][] { J.K(-0.4f, 0.09f, 0.1f, 0.1f, 0), J.K(-0.25f, 0.1f, 0.11f, 0.11f, 0),
      J.K(-0.05f, 0.11f, 0.12f, 0.12f, 0), J.K(0.04f, 0.1f, 0.11f, 0.11f, 0) }));
    Maillage pied = J.envoyer(J.c_ellipsoide(0.12f, 0.06f, 0.15f, 12));
    Maillage griffe = J.envoyer(J.PROFIL(6, 2, new float[][] { J.K(0, 0.012f, 0.012f, 0.012f, 0), J.K(0.06f, 0.002f, 0.002f, 0.002f, 0) }));
    for (int p = 0; p < 4; p++) {
      int patte = g.pattes[p] = J.mo_pivot(m, corps, gabarit_ours_pp[p]);
      J.mo_piece(m, patte, cuisse, poil, J.V3(0, 0, 0));
      int jarret = g.jarrets[p] = J.mo_pivot(m, patte, J.V3(0, -0.44f, 0));
      J.mo_piece(m, jarret, canon, poil, J.V3(0, 0, 0));
      J.mo_piece(m, jarret, pied, sombre, J.V3(0, -0.4f, 0.05f));
      // Indices 0 and 1 are the front hips in gabarit_ours_pp (positive z), so only those paws get
      // claws.
      if (p < 2)  // griffes aux pattes avant
        for (int k = 0; k < 4; k++) {
          // (k − 1.5) × 0.05 spreads the four claws from -0.075 to 0.075 m, centred on the paw.
          // The tilt is HALF_PI plus 0.5.
          int c = J.mo_piece(m, jarret, griffe, griffes, J.V3((k - 1.5f) * 0.05f, -0.43f, 0.17f));
          J.N(m, c).rot.x = 2.0707965f;
        }
    }
    int queue = g.queue = J.mo_pivot(m, corps, J.V3(0, 1.05f, -0.9f));
    J.mo_piece(m, queue, J.envoyer(J.c_ellipsoide(0.07f, 0.07f, 0.08f, 10)), poil, J.V3(0, 0, -0.04f));
  }

  static void gabarit_chevalier() {
    // Template for CHEVALIER. It builds plate legs with knee cops, a relief torso, a tabard on its
    // own pivot, and a bearded head under a helm pivot. It adds double pauldrons, a sword and a
    // shield, and stores the tabard, helm, sword and shield node indices in the chev_* statics.
    Gabarit g = gab[CHEVALIER];
    Modele m = g.mo;
    Materiau plates = J.mat_motif(M(0.36f, 0.37f, 0.4f), 3, 22f);
    plates.brillant = true;
    plates.rugosite = 0.5f;
    // The plate material is the swap target, so hit flashes show on the armour pieces that use it.
    g.peau = plates; g.peau_flash = flash_de(plates); g.peau_eclat = eclat_de(plates);
    Materiau noir = J.mat_motif(M(0.2f, 0.2f, 0.23f), 3, 10f);
    noir.brillant = true;
    noir.double_face = true;
    noir.rugosite = 0.35f;
    Materiau tabard = J.mat_motif(J.mat_tache(J.RVB(0.07f, 0.06f, 0.08f), 10f, 0.15f, true), 5, 9f);
    tabard.double_face = true;
    Materiau pourpre = J.mat_motif(M(0.48f, 0.16f, 0.62f), 5, 14f);
    pourpre.double_face = true;
    Materiau cuir = J.mat_motif(M(0.2f, 0.13f, 0.08f), 2, 8f);
    Materiau lame = J.mat_motif(M(0.58f, 0.6f, 0.65f), 3, 12f);
    lame.brillant = true;
    Materiau acier = J.mat_motif(M(0.72f, 0.72f, 0.76f), 3, 14f);
    acier.brillant = true;
    int corps = debut_gabarit(g);
    Maillage cuisse = J.envoyer(J.PROFIL_RELIEF(new J.ReliefProfil(C_silhouette.relief_jambe), gabarit_chevalier_CUISSE, 32, 6, new float[][] {
      J.K(-0.52f, 0.055f, 0.06f, 0.052f, 0), J.K(-0.38f, 0.064f, 0.07f, 0.062f, 0), J.K(-0.26f, 0.076f, 0.082f, 0.074f, 0),
      J.K(-0.12f, 0.089f, 0.092f, 0.09f, 0), J.K(0, 0.097f, 0.094f, 0.102f, 0), J.K(0.06f, 0.089f, 0.084f, 0.094f, 0) }));
    Maillage greve = J.envoyer(J.PROFIL(24, 5, new float[][] { J.K(-0.47f, 0.05f, 0.054f, 0.054f, 0), J.K(-0.36f, 0.054f, 0.056f, 0.062f, 0),
      J.K(-0.22f, 0.064f, 0.062f, 0.078f, 0), J.K(-0.1f, 0.066f, 0.064f, 0.076f, 0), J.K(0, 0.06f, 0.06f, 0.062f, 0) }));
    Maillage genouillere = J.envoyer(J.c_calotte(0.066f, 0.07f, 0.07f, 0, 1.7f, 16));
    Maillage soleret = J.envoyer(J.PROFIL(24, 5, new float[][] { J.K(-0.08f, 0.024f, 0.028f, 0.022f, 0), J.K(-0.05f, 0.038f, 0.042f, 0.04f, 0),
      J.K(0.02f, 0.045f, 0.042f, 0.05f, 0), J.K(0.1f, 0.052f, 0.042f, 0.03f, 0), J.K(0.17f, 0.04f, 0.036f, 0.018f, 0), J.K(0.2f, 0.012f, 0.02f, 0.008f, 0) }));
    for (int k = 0; k < 2; k++) {
      float s = k != 0 ? -1 : 1;
      int hanche = J.mo_pivot(m, corps, J.V3(0.1f * s, 0.98f, 0));
      J.mo_piece(m, hanche, cuisse, plates, J.V3(0, 0, 0));
      int genou = J.mo_pivot(m, hanche, J.V3(0, -0.47f, 0));
      int gn = J.mo_piece(m, genou, genouillere, noir, J.V3(0, 0.01f, 0.012f));
      J.N(m, gn).rot.x = -J.HALF_PI;
      J.mo_piece(m, genou, greve, noir, J.V3(0, 0, 0));
      int p = J.mo_piece(m, genou, soleret, noir, J.V3(0, -0.47f, 0));
      J.N(m, p).rot.x = J.HALF_PI;
      if (s > 0) { g.jambe_g = hanche; g.genou_g = genou; }
      else { g.jambe_d = hanche; g.genou_d = genou; }
    }
    J.mo_piece(m, corps, J.envoyer(J.PROFIL_RELIEF(new J.ReliefProfil(C_silhouette.relief_torse), gabarit_chevalier_HOMME, 48, 6, new float[][] {
      J.K(-0.12f, 0.168f, 0.112f, 0.126f, 0), J.K(0, 0.174f, 0.114f, 0.128f, 0), J.K(0.12f, 0.154f, 0.102f, 0.106f, 0),
      J.K(0.24f, 0.17f, 0.118f, 0.112f, 0.004f), J.K(0.36f, 0.194f, 0.133f, 0.118f, 0.008f), J.K(0.47f, 0.21f, 0.131f, 0.118f, 0.006f),
      J.K(0.55f, 0.21f, 0.116f, 0.108f, 0), J.K(0.6f, 0.21f, 0.1f, 0.096f, 0), J.K(0.64f, 0.19f, 0.086f, 0.086f, 0),
      J.K(0.68f, 0.13f, 0.074f, 0.074f, 0), J.K(0.72f, 0.08f, 0.064f, 0.064f, 0), J.K(0.745f, 0.066f, 0.06f, 0.06f, 0) })), plates, J.V3(0, 0.98f, 0));
    // The tabard and its crescent emblem hang from a separate pivot, recorded in chev_tabard.
    chev_tabard = J.mo_pivot(m, corps, J.V3(0, 0, 0));
    J.mo_piece(m, chev_tabard, J.envoyer(J.PROFIL(32, 4, new float[][] { J.K(-0.42f, 0.205f, 0.15f, 0.15f, 0), J.K(-0.15f, 0.19f, 0.142f, 0.14f, 0),
      J.K(0.12f, 0.17f, 0.124f, 0.118f, 0), J.K(0.5f, 0.215f, 0.14f, 0.124f, 0), J.K(0.58f, 0.2f, 0.122f, 0.11f, 0) })), tabard, J.V3(0, 0.98f, 0));
    int lune = J.mo_piece(m, chev_tabard, J.envoyer(J.c_ellipsoide(0.075f, 0.075f, 0.01f, 18)), pourpre, J.V3(0, 1.35f, 0.148f));
    J.N(m, lune).rot.x = -0.12f;
    J.mo_piece(m, chev_tabard, J.envoyer(J.c_ellipsoide(0.06f, 0.064f, 0.012f, 18)), tabard, J.V3(0.03f, 1.36f, 0.152f));
    J.mo_piece(m, corps, J.envoyer(J.PROFIL(32, 2, new float[][] { J.K(0.08f, 0.212f, 0.156f, 0.156f, 0), J.K(0.14f, 0.21f, 0.154f, 0.152f, 0) })), cuir, J.V3(0, 0.98f, 0));
    J.mo_piece(m, corps, J.envoyer(J.c_boite(J.V3(0.07f, 0.055f, 0.02f))), acier, J.V3(0, 1.09f, 0.16f));
    J.mo_piece(m, corps, J.envoyer(J.PROFIL(24, 4, new float[][] { J.K(0.62f, 0.09f, 0.078f, 0.08f, 0), J.K(0.69f, 0.07f, 0.066f, 0.068f, 0),
      J.K(0.74f, 0.063f, 0.065f, 0.061f, 0), J.K(0.818f, 0.059f, 0.061f, 0.057f, 0) })), plates, J.V3(0, 0.98f, 0));
    J.raz(gabarit_chevalier_v);
    gabarit_chevalier_v.peau = J.RVB(0.78f, 0.6f, 0.47f);
    gabarit_chevalier_v.poil = J.RVB(0.2f, 0.14f, 0.08f);
    gabarit_chevalier_v.iris = J.RVB(0.3f, 0.32f, 0.2f);
    // The barbe value is set on the shared Visage before mo_tete builds the head, giving the
    // knight a beard the brigand lacks.
    gabarit_chevalier_v.barbe = 2;
    int tete = g.tete = J.mo_tete(m, corps, gabarit_chevalier_v);
    J.N(m, tete).pos = J.V3(0, 1.848f, 0.018f);
    J.N(m, tete).ech = J.V3(1.12f, 1.12f, 1.12f);
    // Every helm piece hangs from chev_heaume, so parer_vert only needs one node index to act on
    // the helm.
    chev_heaume = J.mo_pivot(m, tete, J.V3(0, 0, 0));
    J.mo_piece(m, chev_heaume, J.envoyer(J.PROFIL(28, 4, new float[][] { J.K(-0.135f, 0.112f, 0.13f, 0.118f, 0), J.K(-0.02f, 0.116f, 0.134f, 0.12f, 0),
      J.K(0.09f, 0.11f, 0.126f, 0.116f, 0), J.K(0.13f, 0.1f, 0.112f, 0.104f, 0), J.K(0.14f, 0.001f, 0.001f, 0.001f, 0) })), noir, J.V3(0, 0.005f, -0.004f));
    Materiau fente = M(0.02f, 0.02f, 0.02f);
    // Three dark boxes form the visor slit and a cross-shaped opening below it. An upright steel
    // bar covers the front.
    J.mo_piece(m, chev_heaume, J.envoyer(J.c_boite(J.V3(0.17f, 0.016f, 0.02f))), fente, J.V3(0, 0.025f, 0.128f));
    J.mo_piece(m, chev_heaume, J.envoyer(J.c_boite(J.V3(0.012f, 0.07f, 0.02f))), fente, J.V3(0.04f, -0.05f, 0.128f));
    J.mo_piece(m, chev_heaume, J.envoyer(J.c_boite(J.V3(0.04f, 0.012f, 0.02f))), fente, J.V3(0.04f, -0.05f, 0.128f));
    J.mo_piece(m, chev_heaume, J.envoyer(J.c_boite(J.V3(0.02f, 0.24f, 0.03f))), acier, J.V3(0, -0.01f, 0.134f));
    int cimier = J.mo_piece(m, chev_heaume, J.envoyer(J.c_ellipsoide(0.025f, 0.07f, 0.16f, 12)), M(0.05f, 0.04f, 0.05f), J.V3(0, 0.17f, -0.03f));
    J.N(m, cimier).rot.x = -0.2f;
    Maillage bras = J.envoyer(J.PROFIL_RELIEF(new J.ReliefProfil(C_silhouette.relief_bras), 0, 32, 6, new float[][] {
      J.K(-0.31f, 0.05f, 0.05f, 0.048f, 0), J.K(-0.25f, 0.054f, 0.058f, 0.055f, 0), J.K(-0.15f, 0.06f, 0.066f, 0.062f, 0),
      J.K(-0.06f, 0.066f, 0.065f, 0.064f, 0), J.K(0, 0.066f, 0.063f, 0.063f, 0), J.K(0.035f, 0.058f, 0.056f, 0.056f, 0),
      J.K(0.058f, 0.039f, 0.038f, 0.038f, 0), J.K(0.07f, 0.008f, 0.008f, 0.008f, 0) }));
    Maillage avant_bras = J.envoyer(J.PROFIL(24, 5, new float[][] { J.K(-0.27f, 0.034f, 0.028f, 0.028f, 0), J.K(-0.2f, 0.042f, 0.034f, 0.034f, 0),
      J.K(-0.1f, 0.052f, 0.046f, 0.044f, 0), J.K(-0.02f, 0.052f, 0.048f, 0.046f, 0), J.K(0.03f, 0.047f, 0.047f, 0.047f, 0) }));
    Maillage coude_m = J.envoyer(J.c_ellipsoide(0.052f, 0.052f, 0.052f, 12));
    Maillage epauliere = J.envoyer(J.c_calotte(0.13f, 0.1f, 0.13f, 0, 1.5f, 20));
    for (int k = 0; k < 2; k++) {
      float s = k != 0 ? -1 : 1;
      int epaule = J.mo_pivot(m, corps, J.V3(0.232f * s, 1.552f, -0.005f));
      J.mo_piece(m, epaule, bras, plates, J.V3(0, 0, 0));
      // Two pauldron calottes per shoulder. The lower one is tilted further out and scaled to 0.92
      // × 0.8 × 0.92 so it tucks under the first.
      int e1 = J.mo_piece(m, epaule, epauliere, noir, J.V3(s * 0.02f, 0.03f, 0));
      J.N(m, e1).rot.z = -s * 0.3f;
      int e2 = J.mo_piece(m, epaule, epauliere, noir, J.V3(s * 0.03f, -0.04f, 0));
      J.N(m, e2).rot.z = -s * 0.45f;
      J.N(m, e2).ech = J.V3(0.92f, 0.8f, 0.92f);
      int coude = J.mo_pivot(m, epaule, J.V3(0, -0.3f, 0));
      J.mo_piece(m, coude, coude_m, noir, J.V3(0, 0, 0));
      J.mo_piece(m, coude, avant_bras, noir, J.V3(0, 0, 0));
      C_silhouette.mo_main(m, coude, J.V3(0, -0.275f, 0.004f), s, s > 0 ? 0.55f : 0.9f, s > 0 ? 1.05f : J.HALF_PI, noir);
      if (s > 0) { g.bras_g = epaule; g.coude_g = coude; }
      else { g.bras_d = epaule; g.coude_d = coude; }
    }
    // A 0.95 blade stays on the one-handed branch of epee. The returned grip pivot becomes
    // chev_arme.
    chev_arme = epee(m, g.coude_d, -0.31f, 0.95f, lame, cuir);
    // The shield pivot hangs from the left elbow, turned a quarter turn about z, so the oval
    // pieces lie flat against the forearm.
    chev_ecu = J.mo_pivot(m, g.coude_g, J.V3(0.08f, -0.14f, 0.02f));
    J.N(m, chev_ecu).rot = J.V3(0, 0, J.HALF_PI);
    J.mo_piece(m, chev_ecu, J.envoyer(J.c_ellipsoide(0.3f, 0.025f, 0.42f, 24)), tabard, J.V3(0, 0, -0.08f));
    J.mo_piece(m, chev_ecu, J.envoyer(J.c_ellipsoide(0.315f, 0.02f, 0.435f, 24)), acier, J.V3(0, -0.006f, -0.08f));
    J.mo_piece(m, chev_ecu, J.envoyer(J.c_ellipsoide(0.1f, 0.012f, 0.1f, 16)), pourpre, J.V3(0, 0.026f, -0.04f));
  }

  /// <summary>
  /// Builds SQUELETTE, SQUELETTE_ARCHER, GARDIEN_OS and BREHUS from one skeleton: bone legs,
  /// pelvis, spine, ribs, skull with glowing eyes and arms. A switch on the species then adds a
  /// sword, a bow and quiver, a sword with shield and helm, or the boss's armour, crown of spikes,
  /// cape and two-handed sword.
  /// </summary>
  static void gabarit_squelette(int espece) {
    Gabarit g = gab[espece];
    Modele m = g.mo;
    bool brehus = espece == BREHUS;
    // BREHUS gets darker bone and red eye light, the others pale bone and cyan light. Each
    // emission is set before nouveau_mat registers the material.
    Materiau os = J.mat_tache(brehus ? J.RVB(0.7f, 0.66f, 0.58f) : J.RVB(0.86f, 0.82f, 0.7f), 10f, 0.3f, true);
    Materiau cotes = J.nouveau_mat(os);
    cotes.double_face = true;
    Materiau orbite = M(0.03f, 0.025f, 0.02f);
    Materiau ml = J.mat_simple(brehus ? J.RVB(1f, 0.25f, 0.1f) : J.RVB(0.45f, 0.9f, 1f));
    ml.emission = brehus ? J.RVB(4f, 0.6f, 0.15f) : J.RVB(0.8f, 2f, 2.6f);
    ml.sans_eclairage = true;
    Materiau lueur = J.nouveau_mat(ml);
    Materiau bronze = J.mat_motif(M(0.5f, 0.38f, 0.3f), 3, 12f);
    bronze.brillant = true;
    Materiau fer = J.mat_motif(M(0.17f, 0.17f, 0.2f), 3, 10f);
    fer.brillant = true;
    fer.double_face = true;
    Materiau bois = J.mat_tache(J.RVB(0.32f, 0.22f, 0.14f), 14f, 0.4f, true);
    // BREHUS flashes its iron armour pieces, the others their bones.
    g.peau = brehus ? fer : os;
    g.peau_flash = flash_de(g.peau);
    g.peau_eclat = eclat_de(g.peau);
    int corps = debut_gabarit(g);
    Maillage femur = J.envoyer(J.c_cylindre(0.026f, 0.03f, 0.44f, 8, true));
    Maillage tibia = J.envoyer(J.c_cylindre(0.022f, 0.026f, 0.42f, 8, true));
    Maillage jointure = J.envoyer(J.c_ellipsoide(0.038f, 0.038f, 0.038f, 10));
    Maillage pied = J.envoyer(J.c_ellipsoide(0.045f, 0.028f, 0.11f, 12));
    for (int k = 0; k < 2; k++) {
      float s = k != 0 ? -1 : 1;
      int hanche = J.mo_pivot(m, corps, J.V3(0.1f * s, 0.95f, 0));
      J.mo_piece(m, hanche, jointure, os, J.V3(0, 0, 0));
      J.mo_piece(m, hanche, femur, os, J.V3(0, -0.23f, 0));
      int genou = J.mo_pivot(m, hanche, J.V3(0, -0.46f, 0));
      J.mo_piece(m, genou, jointure, os, J.V3(0, 0, 0.01f));
      J.mo_piece(m, genou, tibia, os, J.V3(0, -0.22f, 0));
      J.mo_piece(m, genou, pied, os, J.V3(0, -0.45f, 0.05f));
      if (s > 0) { g.jambe_g = hanche; g.genou_g = genou; }
      else { g.jambe_d = hanche; g.genou_d = genou; }
    }
    J.mo_piece(m, corps, J.envoyer(J.c_ellipsoide(0.16f, 0.075f, 0.095f, 16)), os, J.V3(0, 0.98f, 0));
    J.mo_piece(m, corps, J.envoyer(J.c_cylindre(0.022f, 0.024f, 0.52f, 8, true)), os, J.V3(0, 1.22f, -0.05f));
    Maillage vertebre = J.envoyer(J.c_ellipsoide(0.036f, 0.02f, 0.032f, 8));
    // Five vertebrae, 10 cm apart, from 1.0 m to 1.4 m high behind the spine.
    for (int k = 0; k < 5; k++) J.mo_piece(m, corps, vertebre, os, J.V3(0, 1 + k * 0.1f, -0.065f));
    // Five rib bands, each a calotte slice 0.09 rad tall, starting at 0.78 rad and 0.25 rad apart,
    // so the last spans 1.78 to 1.87 rad.
    for (int k = 0; k < 5; k++) {
      float a = 0.78f + k * 0.25f;
      J.mo_piece(m, corps, J.envoyer(J.c_calotte(0.15f, 0.2f, 0.115f, a, a + 0.09f, 22)), cotes, J.V3(0, 1.28f, 0));
    }
    J.mo_piece(m, corps, J.envoyer(J.c_boite(J.V3(0.03f, 0.2f, 0.02f))), os, J.V3(0, 1.3f, 0.105f));
    int clavicule = J.mo_piece(m, corps, J.envoyer(J.c_cylindre(0.017f, 0.017f, 0.42f, 6, true)), os, J.V3(0, 1.47f, 0.01f));
    // The collarbone cylinder is turned a quarter turn about z, so it lies across the shoulders.
    J.N(m, clavicule).rot.z = J.HALF_PI;
    J.mo_piece(m, corps, J.envoyer(J.c_cylindre(0.02f, 0.022f, 0.13f, 8, true)), os, J.V3(0, 1.55f, 0.01f));
    int crane = g.tete = J.mo_pivot(m, corps, J.V3(0, 1.67f, 0.02f));
    J.mo_piece(m, crane, J.envoyer(J.c_ellipsoide(0.1f, 0.11f, 0.115f, 20)), os, J.V3(0, 0.03f, -0.01f));
    J.mo_piece(m, crane, J.envoyer(J.c_ellipsoide(0.078f, 0.065f, 0.075f, 16)), os, J.V3(0, -0.035f, 0.035f));
    J.mo_piece(m, crane, J.envoyer(J.c_ellipsoide(0.062f, 0.028f, 0.06f, 14)), os, J.V3(0, -0.1f, 0.045f));
    Maillage cavite = J.envoyer(J.c_ellipsoide(0.03f, 0.026f, 0.016f, 10));
    Maillage point = J.envoyer(J.c_ellipsoide(0.011f, 0.011f, 0.006f, 8));
    for (int k = 0; k < 2; k++) {
      float s = k != 0 ? 1 : -1;
      J.mo_piece(m, crane, cavite, orbite, J.V3(s * 0.04f, 0, 0.088f));
      J.mo_piece(m, crane, point, lueur, J.V3(s * 0.04f, 0, 0.1f));
    }
    J.mo_piece(m, crane, J.envoyer(J.c_ellipsoide(0.012f, 0.02f, 0.01f, 8)), orbite, J.V3(0, -0.04f, 0.104f));
    J.mo_piece(m, crane, J.envoyer(J.c_boite(J.V3(0.07f, 0.018f, 0.012f))), os, J.V3(0, -0.075f, 0.098f));
    Maillage humerus = J.envoyer(J.c_cylindre(0.022f, 0.025f, 0.3f, 8, true));
    Maillage radius = J.envoyer(J.c_cylindre(0.018f, 0.022f, 0.27f, 8, true));
    Maillage articulation = J.envoyer(J.c_ellipsoide(0.032f, 0.032f, 0.032f, 8));
    Maillage main = J.envoyer(J.c_ellipsoide(0.035f, 0.05f, 0.02f, 10));
    for (int k = 0; k < 2; k++) {
      float s = k != 0 ? -1 : 1;
      int epaule = J.mo_pivot(m, corps, J.V3(0.21f * s, 1.45f, 0));
      J.mo_piece(m, epaule, articulation, os, J.V3(0, 0, 0));
      J.mo_piece(m, epaule, humerus, os, J.V3(0, -0.15f, 0));
      int coude = J.mo_pivot(m, epaule, J.V3(0, -0.31f, 0));
      J.mo_piece(m, coude, articulation, os, J.V3(0, 0, 0));
      J.mo_piece(m, coude, radius, os, J.V3(0, -0.14f, 0));
      J.mo_piece(m, coude, main, os, J.V3(0, -0.3f, 0.01f));
      if (s > 0) { g.bras_g = epaule; g.coude_g = coude; }
      else { g.bras_d = epaule; g.coude_d = coude; }
    }
    // Every case returns. SQUELETTE and GARDIEN_OS carry the same bronze sword, and the guardian
    // adds shield and helm.
    switch (espece) {
      case SQUELETTE:
        epee(m, g.coude_d, -0.29f, 0.72f, bronze, bois);
        return;
      case SQUELETTE_ARCHER: {
        int arc = J.mo_pivot(m, g.coude_g, J.V3(0, -0.29f, 0.02f));
        Maillage branche = J.envoyer(J.c_cylindre(0.016f, 0.016f, 1f, 6, true));
        Maillage corde = J.envoyer(J.c_cylindre(0.004f, 0.004f, 1f, 4, true));
        // The bow is four cylinders, each stretched between two neighbouring points of
        // gabarit_squelette_p. The string runs from the first point to the last.
        for (int k = 0; k < 4; k++)
          J.mo_segment(m, J.mo_piece(m, arc, branche, bois, J.V3(0, 0, 0)), gabarit_squelette_p[k], gabarit_squelette_p[k + 1]);
        J.mo_segment(m, J.mo_piece(m, arc, corde, os, J.V3(0, 0, 0)), gabarit_squelette_p[0], gabarit_squelette_p[4]);
        // The quiver is tilted on the back and uses the wood material.
        int carquois = J.mo_piece(m, corps, J.envoyer(J.c_cylindre(0.045f, 0.038f, 0.42f, 10, true)), bois, J.V3(0.07f, 1.28f, -0.13f));
        J.N(m, carquois).rot = J.V3(0.2f, 0, -0.3f);
        return;
      }
      case GARDIEN_OS: {
        epee(m, g.coude_d, -0.29f, 0.72f, bronze, bois);
        int bouclier = J.mo_pivot(m, g.coude_g, J.V3(0.075f, -0.13f, 0.02f));
        J.N(m, bouclier).rot.z = J.HALF_PI;
        J.mo_piece(m, bouclier, J.envoyer(J.c_cylindre(0.38f, 0.38f, 0.05f, 24, true)), fer, J.V3(0, 0, 0));
        J.mo_piece(m, bouclier, J.envoyer(J.c_cylindre(0.4f, 0.4f, 0.03f, 24, true)), bronze, J.V3(0, -0.015f, 0));
        J.mo_piece(m, bouclier, J.envoyer(J.c_ellipsoide(0.08f, 0.05f, 0.08f, 12)), bronze, J.V3(0, 0.035f, 0));
        J.mo_piece(m, crane, J.envoyer(J.c_calotte(0.12f, 0.13f, 0.13f, 0, 1.45f, 24)), bronze, J.V3(0, 0.035f, -0.012f));
        J.mo_piece(m, crane, J.envoyer(J.c_boite(J.V3(0.022f, 0.1f, 0.02f))), bronze, J.V3(0, 0, 0.118f));
        return;
      }
      case BREHUS: {
        J.mo_piece(m, corps, J.envoyer(J.PROFIL(24, 6, new float[][] { J.K(0.95f, 0.19f, 0.15f, 0.14f, 0), J.K(1.15f, 0.2f, 0.17f, 0.15f, 0),
          J.K(1.35f, 0.22f, 0.17f, 0.16f, 0), J.K(1.48f, 0.2f, 0.13f, 0.13f, 0), J.K(1.54f, 0.1f, 0.08f, 0.08f, 0) })), fer, J.V3(0, 0, 0));
        J.mo_piece(m, corps, J.envoyer(J.PROFIL(24, 4, new float[][] { J.K(0.7f, 0.25f, 0.22f, 0.22f, 0), J.K(0.88f, 0.2f, 0.17f, 0.16f, 0),
          J.K(0.98f, 0.19f, 0.15f, 0.14f, 0) })), fer, J.V3(0, 0, 0));
        lueur.emission = J.RVB(1.2f, 0.15f, 0.04f);
        Materiau rune = J.nouveau_mat(lueur);
        // A glowing rune bar on the chest plate uses the rune material registered just above.
        J.mo_piece(m, corps, J.envoyer(J.c_boite(J.V3(0.04f, 0.18f, 0.01f))), rune, J.V3(0, 1.25f, 0.172f));
        for (int k = 0; k < 2; k++) {
          float s = k != 0 ? 1 : -1;
          int ep = J.mo_piece(m, k != 0 ? g.bras_d : g.bras_g, J.envoyer(J.c_calotte(0.14f, 0.11f, 0.14f, 0, 1.45f, 20)), fer, J.V3(s * 0.02f, 0.03f, 0));
          J.N(m, ep).rot.z = -s * 0.25f;
          J.mo_piece(m, k != 0 ? g.coude_d : g.coude_g, J.envoyer(J.c_cylindre(0.045f, 0.04f, 0.22f, 10, true)), fer, J.V3(0, -0.15f, 0));
        }
        J.mo_piece(m, crane, J.envoyer(J.PROFIL(24, 4, new float[][] { J.K(-0.14f, 0.11f, 0.12f, 0.12f, 0), J.K(0.08f, 0.122f, 0.13f, 0.128f, 0),
          J.K(0.15f, 0.09f, 0.1f, 0.1f, 0), J.K(0.18f, 0.02f, 0.02f, 0.02f, 0) })), fer, J.V3(0, 0, 0));
        J.mo_piece(m, crane, J.envoyer(J.c_boite(J.V3(0.14f, 0.018f, 0.02f))), orbite, J.V3(0, 0.02f, 0.124f));
        Maillage regard = J.envoyer(J.c_ellipsoide(0.016f, 0.008f, 0.006f, 8));
        for (int k = 0; k < 2; k++) J.mo_piece(m, crane, regard, lueur, J.V3((k != 0 ? 1 : -1) * 0.035f, 0.02f, 0.132f));
        Maillage pointe = J.envoyer(J.PROFIL(6, 2, new float[][] { J.K(0, 0.018f, 0.018f, 0.018f, 0), J.K(0.1f, 0.001f, 0.001f, 0.001f, 0) }));
        // Five bronze spikes spread over -0.9 to 0.9 rad around the helm. Each tilts outward by
        // its sine.
        for (int k = 0; k < 5; k++) {
          float a = (k - 2) * 0.45f;
          int p = J.mo_piece(m, crane, pointe, bronze, J.V3(J.sinf_(a) * 0.1f, 0.13f, J.cosf_(a) * 0.06f));
          J.N(m, p).rot.z = -J.sinf_(a) * 0.4f;
        }
        // la cape
        Materiau drap = J.mat_motif(M(0.32f, 0.05f, 0.05f), 1, 6f);
        drap.double_face = true;
        drap.souple = true;
        drap.souple_haut = 0;
        drap.souple_long = 1.3f;
        drap.flottement = J.V3(0, 0, -0.01f);
        // The cape is a 0.46 × 1.3 quad offset 0.65 down, so it hangs below its attachment point.
        // Every normal is forced to face -z before c_corriger.
        Construction cape = J.c_quad(0.46f, 1.3f, J.V3(0, -0.65f, 0), 12);
        for (int k = 0; k < cape.s.n; k++) cape.s.d[k].nor = J.V3(0, 0, -1);
        J.c_corriger(cape);
        int pan = J.mo_piece(m, corps, J.envoyer(cape), drap, J.V3(0, 1.5f, -0.17f));
        J.N(m, pan).rot.x = 0.08f;
        Materiau lame = J.mat_motif(M(0.25f, 0.24f, 0.28f), 3, 9f);
        lame.brillant = true;
        lame.emission = J.RVB(0.06f, 0, 0);
        // A 1.25 blade takes the two-handed branch of epee: wider blade, wider guard and longer
        // grip.
        epee(m, g.coude_d, -0.29f, 1.25f, lame, bois);
        return;
      }
    }
  }

  public static void ennemis_init() {
    // gabarit_chevalier sets the chev_* indices that parer_vert later reads. It must therefore run
    // before any elite of chief 5 is created.
    gabarit_sanglier(); gabarit_gobelin();
    gabarit_loup(LOUP_GRIS);
    gabarit_loup(ESPRIT_LOUP);
    gabarit_brigand(); gabarit_squelette(SQUELETTE); gabarit_squelette(SQUELETTE_ARCHER);
    gabarit_squelette(GARDIEN_OS); gabarit_squelette(BREHUS); gabarit_ours(); gabarit_chevalier();
    // Covers all twelve template slots. Slots whose model has no nodes are skipped, which at this
    // point includes ACCOLON.
    for (int k = 0; k < gab.Length; k++) {
      Gabarit g = gab[k]; if (g.mo.n.n == 0) continue;
      // genoux, coudes et jarrets légèrement repliés
      float fl = 0.05f;
      if (g.genou_g >= 0) { J.mo_articuler(g.mo, g.jambe_g, g.genou_g, fl); J.mo_articuler(g.mo, g.jambe_d, g.genou_d, fl); }
      if (g.coude_g >= 0) { J.mo_articuler(g.mo, g.bras_g, g.coude_g, fl); J.mo_articuler(g.mo, g.bras_d, g.coude_d, fl); }
      for (int p = 0; p < 4; p++)
        if (g.jarrets[p] >= 0) J.mo_articuler(g.mo, g.pattes[p], g.jarrets[p], fl);
    }
    // Accolon emprunte le gabarit du chevalier
    gab[ACCOLON] = gab[CHEVALIER];
  }

  /// <summary>Niveau d'un monstre : ses points de vie en dépendent.</summary>
  public static void ennemi_fixer_niveau(Ennemi e, int n) {
    // For example, BRIGAND at level 8 has pv_k 85 × facteur 3.1 = 263.5, and floor(263.5 + 0.5)
    // gives 264 HP.
    DefEspece S = ESP[e.espece];
    e.niveau = n;
    // SANGLIER and GOBELIN get fixed health at any level, and bosses take DefBoss.pv. Both pv and
    // pv_max are overwritten, so calling this again restores full health.
    e.pv = e.pv_max = e.espece == SANGLIER ? 100 : e.espece == GOBELIN ? 120
      : J.est_boss(e.espece) ? boss_de(e).pv
      : J.floorf_(S.pv_k * facteur(n) + 0.5f);
    // en instance, le gibier est plus robuste
    if (e.instance && !J.est_boss(e.espece)) e.pv = e.pv_max = J.floorf_(e.pv_max * INST_PV + 0.5f);
  }

  public static Ennemi ennemi_creer(int espece, v3 pos, v3 camp) {
    // Takes the first inactive slot. A reused Ennemi object is cleared with J.raz before any field
    // is set.
    for (int i = 0; i < ENNEMIS_MAX; i++) {
      Ennemi e = J.ennemis[i];
      if (e.actif) continue;
      J.raz(e);
      Gabarit g = gab[espece];
      DefEspece S = ESP[espece];
      e.actif = true;
      e.espece = espece;
      // Each spawn gets a generation one higher than the spawn before it.
      e.generation = generation++;
      e.pos = pos;
      e.origine = pos;
      e.camp = camp;
      // ronde starts equal to origine, so an instance enemy patrols on the spot in maj_hostile
      // until its caller sets a different ronde.
      e.ronde = pos;
      e.cap = hasard() * J.TAU;
      e.echelle = 1;
      // R = niv_max − niv_min + 1, and the level is niv_min + ((int)(hasard × R) % R). For
      // BRIGAND, R = 3: hasard 0.5 gives 1, so level 8. The modulo keeps the offset in range.
      int s = S.niv_min + (int)(hasard() * (S.niv_max - S.niv_min + 1)) % (S.niv_max - S.niv_min + 1);
      ennemi_fixer_niveau(e, s);
      // Boars start peaceful and the rest hostile-idle. Their first decision comes after 1–4 s or
      // 1–5 s.
      e.etat = espece == SANGLIER ? E_IDLE : E_IDLE_HOSTILE;
      e.minuterie = espece == SANGLIER ? hasard_entre(1, 4) : hasard_entre(1, 5);
      // Each enemy draws its own copy of the template, so tints, decorations and joint rotations
      // stay per enemy. The node indices copied from the template below are used on this copy.
      e.mo = J.mo_copier(g.mo);
      e.corps = g.corps; e.tete = g.tete; System.Array.Copy(g.pattes, e.pattes, e.pattes.Length); e.queue = g.queue;
      e.jambe_g = g.jambe_g; e.jambe_d = g.jambe_d; e.bras_g = g.bras_g; e.bras_d = g.bras_d;
      e.reaction = g.reaction;
      e.genou_g = g.genou_g; e.genou_d = g.genou_d; e.coude_g = g.coude_g; e.coude_d = g.coude_d;
      System.Array.Copy(g.jarrets, e.jarrets, e.jarrets.Length);
      e.phase_boss = 1;
      // echelle feeds hit zones, reach and collision radius, while the root node scale only
      // affects drawing. Both are set to the same factor.
      if (espece == BREHUS) { e.echelle = 1.35f; J.N(e.mo, 0).ech = J.V3(1.35f, 1.35f, 1.35f); }
      // ACCOLON also gets a colour tint on every node of its copy at spawn.
      if (espece == ACCOLON) { e.echelle = 1.3f; J.N(e.mo, 0).ech = J.V3(1.3f, 1.3f, 1.3f); ennemi_teinter(e, J.RVB(0.8f, 0.72f, 1.05f)); }
      return e;
    }
    // Returned when all ENNEMIS_MAX slots are active. Every caller in this file checks for null.
    return null;
  }

  public static string chef_nom(int c) {
    // Only 1 to 39 are valid chief numbers. 0 means "no chief" on an Ennemi, and out-of-range
    // values give an empty string.
    if (c <= 0 || c >= 40) return "";
    return CHEFS[c].nom;
  }

  public static string ennemi_nom(Ennemi e) {
    // Priority: a chief's name, then a special name (set on summoned dead), then the species name.
    if (e.chef != 0) return CHEFS[e.chef].nom;
    return string.IsNullOrEmpty(e.nom_special) ? ESP[e.espece].nom : e.nom_special;
  }

  public static void ennemi_teinter(Ennemi e, v3 t) {
    Modele m = e.mo;
    // Tints multiply the current per-node tint, so successive calls compound. ennemi_creer_elite
    // relies on this to stack decoration and chief tints.
    for (int k = 0; k < m.n.n; k++) {
      Noeud n = m.n.d[k];
      n.teinte = J.V3(n.teinte.x * t.x, n.teinte.y * t.y, n.teinte.z * t.z);
    }
  }

  public static int ennemi_son(Ennemi e, bool mort) { return mort ? ESP[e.espece].son_mort : ESP[e.espece].son_cri; }

  public static int ennemi_xp(Ennemi e) {
    // Base XP: the chief's table value, fixed values for SANGLIER, GOBELIN and the two bosses,
    // otherwise 15 × level + 5.
    float xp = e.chef != 0 ? CHEFS[e.chef].xp : e.espece == SANGLIER ? 20 : e.espece == GOBELIN ? 45
      : e.espece == BREHUS ? 1500 : e.espece == ACCOLON ? 6000 : 15f * e.niveau + 5;
    // The bone guardian bonus applies to every GARDIEN_OS, chiefs of that species included.
    if (e.espece == GARDIEN_OS) xp *= 1.3f;
    int ecart = e.niveau - J.archer.niveau;
    // Level gap scaling: a level-8 brigand (125 XP) against a level-10 archer gives gap -2 and k =
    // 0.8, so 100 XP. At a gap of -7 or lower, k drops to 0.1, the same gap couleur_niveau shows
    // in grey.
    float k = ecart <= -7 ? 0.1f : J.clampf(1 + 0.1f * ecart, 0.1f, 1.5f);
    // Rounded to nearest and never below 1.
    return J.MAX(1, (int)(xp * k + 0.5f));
  }

  /// <summary>Couleur du niveau selon l'écart avec l'archer.</summary>
  public static Coul4 couleur_niveau(int n) {
    // Bands by level gap: 5 or more red, 3–4 orange, -2 to 2 yellow, -6 to -3 green, anything
    // lower grey.
    int ecart = n - J.archer.niveau;
    if (ecart >= 5) return J.C4(1, 0.18f, 0.12f, 1);
    if (ecart >= 3) return J.C4(1, 0.52f, 0.12f, 1);
    if (ecart >= -2) return J.C4(1, 0.88f, 0.25f, 1);
    if (ecart >= -6) return J.C4(0.35f, 0.95f, 0.3f, 1);
    return J.C4(0.62f, 0.62f, 0.62f, 1);
  }

  /// <summary>Multiplicateur des dégâts subis par l'archer.</summary>
  public static float ennemi_mod_subis(Ennemi e) { return J.clampf(1 + 0.1f * (e.niveau - J.archer.niveau), 0.5f, 2f); }

  /// <summary>Multiplicateur des dégâts infligés par l'archer ; le gardien d'os pare de face avec son bouclier.</summary>
  public static float ennemi_mod_infliges(Ennemi e, v3 dir, ref bool bloque) {
    // Enemies above the archer take less: 5 levels above gives 0.7, 10 or more clamps to 0.4.
    // Enemies 5 or more levels below clamp to 1.25.
    float k = J.clampf(1 - 0.06f * (e.niveau - J.archer.niveau), 0.4f, 1.25f);
    bloque = false;
    // Only the horizontal direction counts, so an arrow fired from above is judged by its ground
    // track.
    dir.y = 0;
    // The block needs a GARDIEN_OS that is alive and not held by entrave, and a usable direction.
    // Its facing vector dotted with the reversed arrow direction must exceed 0.45, so the arrow
    // comes at its front within about 63 degrees.
    if (e.espece == GARDIEN_OS && e.entrave <= 0 && J.ennemi_vivant(e) && J.len3(dir) > 0.01f
        && J.dot3(J.V3(J.sinf_(e.cap), 0, J.cosf_(e.cap)), J.mul3(J.norm3(dir), -1)) > 0.45f) {
      // A blocked arrow keeps 20% of its damage, and bloque tells the caller it was parried.
      k *= 0.2f;
      bloque = true;
    }
    return k;
  }

  static float degats_de(Ennemi e) {
    // The order matters: chief 1 is a GOBELIN, so its table damage must be checked before the
    // fixed goblin damage of 8.
    if (e.espece == SANGLIER) return 14;
    if (e.chef == 1) return CHEFS[1].degats;
    if (e.espece == GOBELIN) return 8;
    if (J.est_boss(e.espece)) return boss_de(e).degats;
    // For example, LOUP_GRIS has degats_k 7, and at level 6 (facteur 2.5) it deals 17.5. A chief
    // multiplies this by its table damage.
    float d = ESP[e.espece].degats_k * facteur(e.niveau) * (e.chef != 0 ? CHEFS[e.chef].degats : 1);
    if (e.instance) d *= INST_DEGATS;
    // chef 5 in its second life hits 25% harder. phase_boss is reused by ennemi_blesser as that
    // chief's life counter.
    if (e.chef == 5 && e.phase_boss == 2) d *= 1.25f;
    return d;
  }

  // --- chefs d'élite -----------------------------------------------------------
  public static Ennemi ennemi_creer_chef(v3 pos, v3 camp) {
    // Chief 1 is the only chief with fixed health and damage. This shortcut spawns it through the
    // general elite path.
    return ennemi_creer_elite(1, pos, camp);
  }

  // Gueule-Grise : pelage assombri et collier à pointes.
  static void parer_alpha(Ennemi e) {
    Modele m = e.mo;
    // Every node's tint is halved before the collar is added, so the collar keeps its own colour.
    for (int k = 0; k < m.n.n; k++) { Noeud n = m.n.d[k]; n.teinte = J.mul3(n.teinte, 0.5f); }
    // The collar ring, spike and iron material are built on the first call only. The null ring
    // stands for the whole group.
    if (parer_alpha_anneau == null) {
      parer_alpha_anneau = J.envoyer(J.c_cylindre(0.13f, 0.13f, 0.05f, 20, false));
      parer_alpha_pointe = J.envoyer(J.PROFIL(8, 3, new float[][] { J.K(0, 0.018f, 0.018f, 0.018f, 0), J.K(0.06f, 0.004f, 0.004f, 0.004f, 0) }));
      Materiau mf = J.mat_simple(J.RVB(0.35f, 0.34f, 0.33f));
      mf.brillant = true; mf.double_face = true;
      parer_alpha_fer = J.nouveau_mat(mf);
    }
    int collier = J.mo_piece(m, e.tete, parer_alpha_anneau, parer_alpha_fer, J.V3(0, -0.02f, -0.12f));
    // The collar is tilted 0.3 rad short of a quarter turn and sits behind and under the head
    // pivot.
    J.N(m, collier).rot.x = 1.2707963f;
    // Six spikes, 60 degrees apart on the 0.13 m ring radius, each turned to point outward.
    for (int k = 0; k < 6; k++) {
      float a = k * J.TAU / 6;
      int p = J.mo_piece(m, collier, parer_alpha_pointe, parer_alpha_fer, J.V3(J.cosf_(a) * 0.13f, 0, J.sinf_(a) * 0.13f));
      J.N(m, p).rot = J.V3(0, -a, -J.HALF_PI);
    }
  }

  // Gaudin le Rouge : chaperon rouge à plume noire.
  static void parer_gaudin(Ennemi e) {
    Modele m = e.mo;
    // Hood, feather and both materials are built once and shared by every chief that calls
    // parer_gaudin.
    if (parer_gaudin_chaperon == null) {
      parer_gaudin_chaperon = J.envoyer(J.c_calotte(0.135f, 0.15f, 0.14f, 0.15f, 1.45f, 24));
      parer_gaudin_plume = J.envoyer(J.c_ellipsoide(0.025f, 0.16f, 0.006f, 10));
      parer_gaudin_rouge = J.mat_motif(J.mat_uni(J.RVB(0.62f, 0.07f, 0.05f)), 1, 10f);
      parer_gaudin_rouge.double_face = true;
      parer_gaudin_noir = J.mat_uni(J.RVB(0.05f, 0.05f, 0.06f));
    }
    J.mo_piece(m, e.tete, parer_gaudin_chaperon, parer_gaudin_rouge, J.V3(0, 0.035f, -0.01f));
    int plume = J.mo_piece(m, e.tete, parer_gaudin_plume, parer_gaudin_noir, J.V3(0.09f, 0.15f, -0.04f));
    J.N(m, plume).rot = J.V3(-0.5f, 0, -0.4f);
  }

  // Ossian, capitaine des os : os jaunis, heaume à cimier rouge.
  static void parer_ossian(Ennemi e) {
    Modele m = e.mo;
    // All channels are scaled by 0.85, then blue by another 0.8, so blue ends at 0.68 of its value
    // and the bones look yellowed.
    for (int k = 0; k < m.n.n; k++) {
      Noeud n = m.n.d[k];
      n.teinte = J.mul3(n.teinte, 0.85f);
      n.teinte.z *= 0.8f;
    }
    // Helm, crest and their materials are built on the first call. Chief 8 and several later
    // chiefs reuse them through parer_ossian.
    if (parer_ossian_heaume == null) {
      parer_ossian_heaume = J.envoyer(J.c_calotte(0.13f, 0.13f, 0.135f, 0.2f, 1.5f, 24));
      parer_ossian_cimier = J.envoyer(J.c_boite(J.V3(0.025f, 0.09f, 0.22f)));
      Materiau mf = J.mat_simple(J.RVB(0.42f, 0.36f, 0.3f));
      mf.brillant = true; mf.double_face = true;
      mf.motif = 3; mf.motif_echelle = 14;
      parer_ossian_fer = J.nouveau_mat(mf);
      parer_ossian_rouge = J.mat_motif(J.mat_uni(J.RVB(0.7f, 0.08f, 0.05f)), 4, 18f);
    }
    J.mo_piece(m, e.tete, parer_ossian_heaume, parer_ossian_fer, J.V3(0, 0.02f, 0));
    J.mo_piece(m, e.tete, parer_ossian_cimier, parer_ossian_rouge, J.V3(0, 0.15f, -0.01f));
  }

  // Le Chevalier Vert : teinte verte, tête nue chevelue, hache et branche de houx.
  static void parer_vert(Ennemi e) {
    Modele m = e.mo;
    // The tint multiplies red by 0.8, green by 1.9 and blue by 0.7 on every node, knight armour
    // included.
    for (int k = 0; k < m.n.n; k++) {
      Noeud n = m.n.d[k];
      n.teinte = J.V3(n.teinte.x * 0.8f, n.teinte.y * 1.9f, n.teinte.z * 0.7f);
    }
    // The chev_* indices are -1 until gabarit_chevalier has run. The guard avoids touching node
    // -1, and the indices only hide the helm, sword and shield in this enemy's copy.
    if (chev_heaume >= 0) J.N(m, chev_heaume).visible = false;
    if (chev_arme >= 0) J.N(m, chev_arme).visible = false;
    if (chev_ecu >= 0) J.N(m, chev_ecu).visible = false;
    // The hair cap, axe parts, holly and their materials are built once on the first call.
    if (parer_vert_chev == null) {
      parer_vert_chev = J.envoyer(J.c_calotte(0.13f, 0.15f, 0.135f, 0, 1.9f, 24));
      parer_vert_hampe = J.envoyer(J.c_cylindre(0.026f, 0.03f, 1.55f, 10, true));
      parer_vert_fer = J.envoyer(J.c_ellipsoide(0.016f, 0.3f, 0.2f, 20));
      parer_vert_dos = J.envoyer(J.c_boite(J.V3(0.04f, 0.1f, 0.08f)));
      parer_vert_feuille = J.envoyer(J.c_ellipsoide(0.035f, 0.012f, 0.06f, 8));
      parer_vert_baie = J.envoyer(J.c_ellipsoide(0.014f, 0.014f, 0.014f, 8));
      parer_vert_m_chev = J.mat_motif(J.mat_uni(J.RVB(0.2f, 0.42f, 0.14f)), 4, 16f);
      parer_vert_m_chev.double_face = true;
      parer_vert_m_bois = J.mat_motif(J.mat_uni(J.RVB(0.28f, 0.36f, 0.16f)), 2, 6f);
      Materiau mf = J.mat_simple(J.RVB(0.55f, 0.75f, 0.5f));
      mf.brillant = true;
      mf.motif = 3; mf.motif_echelle = 10;
      mf.emission = J.RVB(0.02f, 0.06f, 0.02f);
      parer_vert_m_fer = J.nouveau_mat(mf);
      parer_vert_m_houx = J.mat_uni(J.RVB(0.08f, 0.3f, 0.08f));
      parer_vert_m_houx.brillant = true;
      Materiau mb = J.mat_simple(J.RVB(0.8f, 0.05f, 0.04f));
      mb.brillant = true;
      mb.emission = J.RVB(0.15f, 0, 0);
      parer_vert_m_baie = J.nouveau_mat(mb);
    }
    J.mo_piece(m, e.tete, parer_vert_chev, parer_vert_m_chev, J.V3(0, 0.02f, -0.02f));
    // The axe hangs from the right elbow in the sword's place. It is tilted 0.25 rad short of a
    // quarter turn, with the head 1 m up the 1.55 m haft.
    int hache = J.mo_pivot(m, e.coude_d, J.V3(0, -0.29f, 0.02f));
    J.N(m, hache).rot.x = 1.3207964f;
    J.mo_piece(m, hache, parer_vert_hampe, parer_vert_m_bois, J.V3(0, 0.4f, 0));
    J.mo_piece(m, hache, parer_vert_fer, parer_vert_m_fer, J.V3(0, 1f, 0.14f));
    J.mo_piece(m, hache, parer_vert_dos, parer_vert_m_fer, J.V3(0, 1f, -0.03f));
    // The holly branch hangs from the left elbow where the shield was.
    int houx = J.mo_pivot(m, e.coude_g, J.V3(0, -0.3f, 0.04f));
    J.N(m, houx).rot.x = 0.6f;
    // Seven leaves climb 2.5 cm apart and turn 0.9 rad each step around a 5 cm radius.
    for (int k = 0; k < 7; k++) {
      float a = k * 0.9f;
      int f = J.mo_piece(m, houx, parer_vert_feuille, parer_vert_m_houx, J.V3(J.cosf_(a) * 0.05f, 0.05f + k * 0.025f, J.sinf_(a) * 0.05f));
      J.N(m, f).rot = J.V3(0.4f, a, 0.3f);
    }
    // Four berries 2 cm apart. k % 2 alternates their height by 2 cm.
    for (int k = 0; k < 4; k++)
      J.mo_piece(m, houx, parer_vert_baie, parer_vert_m_baie, J.V3((k - 1.5f) * 0.02f, 0.13f + k % 2 * 0.02f, 0.03f));
  }

  public static Ennemi ennemi_creer_elite(int chef, v3 pos, v3 camp) {
    // CHEFS is indexed by chief number from 1 to 39. The chief's species decides which template
    // ennemi_creer copies.
    DefChef D = CHEFS[chef];
    Ennemi e = ennemi_creer(D.espece, pos, camp);
    // The spawn fails silently when the pool is full. Callers receive null.
    if (e == null) return null;
    e.elite = true;
    e.chef = chef;
    e.echelle = D.echelle;
    // The chief's table level replaces the random level ennemi_creer rolled.
    ennemi_fixer_niveau(e, D.niveau);
    // For other chiefs, pv in the table is a multiplier. Chief 2 (LOUP_GRIS, level 8) first gets
    // floor(75 × 3.1 + 0.5) = 233, then floor(233 × 3.5 + 0.5) = 816 HP.
    e.pv = e.pv_max = chef == 1
      ? D.pv  // Grognard : points de vie fixes
      : J.floorf_(e.pv_max * D.pv + 0.5f);
    Modele m = e.mo;
    // The root node scale matches echelle, so the drawn size agrees with hit zones and reach.
    J.N(m, 0).ech = J.V3(D.echelle, D.echelle, D.echelle);
    // Chiefs 2 to 5 get their dedicated decoration and nothing else.
    if (chef == 2) { parer_alpha(e); return e; }
    if (chef == 3) { parer_gaudin(e); return e; }
    if (chef == 4) { parer_ossian(e); return e; }
    if (chef == 5) { parer_vert(e); return e; }
    // les chevaliers et rois félons : une teinte et un cercle à pointes
    if (chef == 7 || chef == 21 || chef == 27 || chef == 30 || chef == 33 || chef == 37 || chef == 38 || chef == 39) {
      ennemi_teinter(e, chef == 39 ? J.RVB(0.6f, 0.4f, 0.72f)
        : chef == 38 ? J.RVB(0.5f, 0.36f, 0.58f)
        : chef == 37 ? J.RVB(0.22f, 0.22f, 0.25f)
        : chef == 33 ? J.RVB(0.4f, 0.48f, 0.78f)
        : chef == 27 ? J.RVB(0.42f, 0.36f, 0.5f)
        : chef == 21 ? J.RVB(0.5f, 0.32f, 0.32f)
        : chef == 30 ? J.RVB(0.66f, 0.42f, 0.3f) : J.RVB(0.62f, 0.5f, 0.78f));
      // The ring, spike and glowing material are built on the first call and shared by all eight
      // chiefs.
      if (ennemi_creer_elite_cercle == null) {
        ennemi_creer_elite_cercle = J.envoyer(J.c_cylindre(0.15f, 0.15f, 0.04f, 20, false));
        ennemi_creer_elite_pointe = J.envoyer(J.PROFIL(6, 2, new float[][] { J.K(0, 0.02f, 0.02f, 0.02f, 0), J.K(0.07f, 0.002f, 0.002f, 0.002f, 0) }));
        Materiau mc = J.mat_simple(J.RVB(0.5f, 0.3f, 0.7f));
        mc.brillant = true; mc.double_face = true; mc.emission = J.RVB(0.08f, 0.02f, 0.12f);
        ennemi_creer_elite_m = J.nouveau_mat(mc);
      }
      J.mo_piece(m, e.tete, ennemi_creer_elite_cercle, ennemi_creer_elite_m, J.V3(0, 0.13f, 0));
      // Six spikes at 60-degree steps on the ring's 0.15 m radius, 2 cm above the ring.
      for (int k = 0; k < 6; k++) {
        float a = k * J.TAU / 6;
        J.mo_piece(m, e.tete, ennemi_creer_elite_pointe, ennemi_creer_elite_m, J.V3(J.cosf_(a) * 0.15f, 0.15f, J.sinf_(a) * 0.15f));
      }
      return e;
    }
    // le roi Rion : le mort couronné d'or
    if (chef == 8) { parer_ossian(e); ennemi_teinter(e, J.RVB(0.8f, 0.75f, 0.7f)); if (ennemi_creer_elite_couronne == null) {
        ennemi_creer_elite_couronne = J.envoyer(J.c_cylindre(0.14f, 0.13f, 0.06f, 20, false));
        ennemi_creer_elite_fleuron = J.envoyer(J.c_boite(J.V3(0.035f, 0.07f, 0.012f)));
        Materiau mat_or = J.mat_simple(J.RVB(0.85f, 0.66f, 0.2f));
        mat_or.brillant = true; mat_or.double_face = true; ennemi_creer_elite_or = J.nouveau_mat(mat_or);
      }
      J.mo_piece(m, e.tete, ennemi_creer_elite_couronne, ennemi_creer_elite_or, J.V3(0, 0.17f, 0));
      // Eight crown fleurons at 45-degree steps, each turned to face outward and tilted a quarter
      // of PI about z.
      for (int k = 0; k < 8; k++) {
        float a = k * J.TAU / 8;
        int pf = J.mo_piece(m, e.tete, ennemi_creer_elite_fleuron, ennemi_creer_elite_or, J.V3(J.cosf_(a) * 0.14f, 0.22f, J.sinf_(a) * 0.14f));
        J.N(m, pf).rot = J.V3(0, -a + J.HALF_PI, 0.7853982f);
      } return e; }
    if (chef == 9) { ennemi_teinter(e, J.RVB(1.9f, 1.9f, 2f)); return e; }  // Blanchecrins
    if (chef == 10) { parer_gaudin(e); ennemi_teinter(e, J.RVB(0.7f, 0.5f, 0.38f)); return e; }  // Malduit l'Écorcheur
    if (chef == 11) { parer_gaudin(e); ennemi_teinter(e, J.RVB(0.62f, 0.7f, 0.85f)); return e; }  // Cerdic le Saxon
    if (chef == 12) { parer_ossian(e); ennemi_teinter(e, J.RVB(0.7f, 0.58f, 0.46f)); return e; }  // le prieur maudit
    if (chef == 13) { ennemi_teinter(e, J.RVB(0.55f, 0.48f, 0.7f)); return e; }  // Sire Ontzlake
    if (chef == 14) { ennemi_teinter(e, J.RVB(1.25f, 1.35f, 1.55f)); return e; }  // Brumegueule
    if (chef == 15) { ennemi_teinter(e, J.RVB(0.75f, 0.6f, 1f)); return e; }  // Sire Damas
    if (chef == 16) { parer_gaudin(e); ennemi_teinter(e, J.RVB(0.42f, 0.4f, 0.42f)); return e; }  // Sire Guinas
    if (chef == 18) { ennemi_teinter(e, J.RVB(1.8f, 1.85f, 2f)); return e; }  // Croc-de-Givre
    if (chef == 19) { parer_ossian(e); ennemi_teinter(e, J.RVB(0.45f, 0.72f, 0.66f)); return e; }  // le Passeur noyé
    if (chef == 20) { ennemi_teinter(e, J.RVB(0.85f, 0.85f, 0.95f)); return e; }  // le Gardien de l'Épée
    // Chief 17 does not return, so after the tint it falls through to the horned helm below.
    if (chef == 17) { ennemi_teinter(e, J.RVB(0.62f, 0.66f, 0.78f)); }  // Grimbert : teinte, puis le heaume cornu
    if (chef == 22) { ennemi_teinter(e, J.RVB(0.5f, 0.46f, 0.44f)); return e; }  // Gueule-de-Lande
    if (chef == 23) { parer_gaudin(e); ennemi_teinter(e, J.RVB(0.85f, 0.42f, 0.32f)); return e; }  // Hengist le Rouge
    if (chef == 24) { ennemi_teinter(e, J.RVB(0.7f, 0.62f, 0.9f)); return e; }  // le Veilleur
    if (chef == 25) { ennemi_teinter(e, J.RVB(0.55f, 0.42f, 0.3f)); return e; }  // l'Ours-Roi
    if (chef == 26) { ennemi_teinter(e, J.RVB(0.5f, 0.48f, 0.46f)); return e; }  // Carados
    if (chef == 28) { ennemi_teinter(e, J.RVB(0.75f, 0.75f, 0.78f)); return e; }  // Faim-Grise
    if (chef == 29) { ennemi_teinter(e, J.RVB(0.42f, 0.38f, 0.36f)); return e; }  // Brise-Chêne
    if (chef == 31) { parer_ossian(e); ennemi_teinter(e, J.RVB(0.32f, 0.3f, 0.34f)); return e; }  // l'Abbé noir
    if (chef == 34) { ennemi_teinter(e, J.RVB(1.9f, 1.88f, 1.8f)); return e; }  // Gueule-Blanche
    if (chef == 35) { parer_gaudin(e); ennemi_teinter(e, J.RVB(0.66f, 0.74f, 0.92f)); return e; }  // Cynric
    if (chef == 36) { parer_ossian(e); ennemi_teinter(e, J.RVB(0.5f, 0.7f, 0.66f)); return e; }  // le Noyé de la grève
    if (chef == 32) { ennemi_teinter(e, J.RVB(0.9f, 0.55f, 0.5f)); return e; }  // le Gardien de la Lance
    // Chief 6 also falls through after its tint.
    if (chef == 6) ennemi_teinter(e, J.RVB(0.6f, 0.62f, 0.55f));  // Crocs-Noirs
    // les autres : heaume cornu aux barres peintes
    if (ennemi_creer_elite_calotte == null) {
      ennemi_creer_elite_calotte = J.envoyer(J.c_calotte(0.18f, 0.16f, 0.17f, 0, 1.35f, 24));
      ennemi_creer_elite_corne = J.envoyer(J.PROFIL(12, 4, new float[][] { J.K(0, 0.035f, 0.035f, 0.035f, 0), J.K(0.12f, 0.025f, 0.025f, 0.025f, 0),
        J.K(0.22f, 0.006f, 0.006f, 0.006f, 0) }));
      ennemi_creer_elite_trait = J.envoyer(J.c_boite(J.V3(0.05f, 0.012f, 0.01f)));
      Materiau mFE = J.mat_simple(J.RVB(0.38f, 0.36f, 0.34f));
      mFE.brillant = true; mFE.double_face = true;
      mFE.motif = 3; mFE.motif_echelle = 14;
      ennemi_creer_elite_fer = J.nouveau_mat(mFE);
      ennemi_creer_elite_os = J.mat_motif(J.mat_uni(J.RVB(0.9f, 0.86f, 0.74f)), 2, 20f);
      ennemi_creer_elite_peinture = J.mat_uni(J.RVB(0.65f, 0.08f, 0.06f));
    }
    J.mo_piece(m, e.tete, ennemi_creer_elite_calotte, ennemi_creer_elite_fer, J.V3(0, 0.03f, 0));
    for (int k = 0; k < 2; k++) {
      float s = k != 0 ? 1 : -1;
      // Two bone horns, 0.15 m either side, swept back 0.2 rad and outward by 1 rad. A painted bar
      // sits under each eye.
      int c = J.mo_piece(m, e.tete, ennemi_creer_elite_corne, ennemi_creer_elite_os, J.V3(s * 0.15f, 0.1f, 0));
      J.N(m, c).rot = J.V3(-0.2f, 0, -s * 1);  // vers l'arrière et vers l'extérieur
      int bc = J.mo_piece(m, e.tete, ennemi_creer_elite_trait, ennemi_creer_elite_peinture, J.V3(s * 0.08f, -0.02f, 0.155f));
      J.N(m, bc).rot.z = s * 0.4f;               // barre peinte, penchée
    }
    return e;
  }

  /// <summary>Matrice monde d'un ennemi.</summary>
  public static Matrix4x4 ennemi_repere(Ennemi e) { return J.m4_mul(J.m4_translation(e.pos), J.m4_rot_y(e.cap)); }
  /// <summary>Centre du corps en espace monde (ciblage, collisions).</summary>
  public static v3 ennemi_centre(Ennemi e) { DefEspece S = ESP[e.espece]; float k = e.echelle > 0 ? e.echelle : 1; return J.m4_point(ennemi_repere(e), J.mul3(S.corps_c, k)); }
  /// <summary>Point monde ramené dans le repère de l'ennemi.</summary>
  static v3 local_de(Ennemi e, v3 p) {
    // Inverse of the yaw in ennemi_repere. With cap = HALF_PI the forward vector is world +x, and
    // a point 1 m along +x comes back as local (0, 0, 1), straight ahead.
    v3 d = J.sub3(p, e.pos);
    float c = J.cosf_(-e.cap), s = J.sinf_(-e.cap);
    return J.V3(c * d.x + s * d.z, d.y, -s * d.x + c * d.z);
  }
  /// <summary>Zone touchée : 0 aucune, 1 corps, 2 tête. Seuls les ennemis hostiles sont atteignables.</summary>
  public static int ennemi_zone(Ennemi e, v3 p) {
    // Non-hostile enemies (dying, peaceful or allied, as J.ennemi_hostile decides) cannot be hit.
    if (!J.ennemi_hostile(e)) return 0;
    DefEspece S = ESP[e.espece];
    v3 l = local_de(e, p);
    // Dividing by echelle lets the species' unscaled head and body shapes serve enlarged chiefs
    // and bosses.
    if (e.echelle > 0) l = J.mul3(l, 1 / e.echelle);
    // The head sphere is tested first, so a point inside both head and body counts as a head hit.
    if (J.len3(J.sub3(l, S.tete)) < S.tete_r) return 2;
    v3 d = J.sub3(l, S.corps_c), r = S.corps_r;
    // Ellipsoid test: the sum of (d / r)² over the three axes must be under 1. For example, d =
    // (0.1, 0.2, 0) with r = (0.27, 0.42, 0.24) gives 0.137 + 0.227 = 0.36, a body hit.
    return (d.x / r.x * (d.x / r.x) + d.y / r.y * (d.y / r.y) + d.z / r.z * (d.z / r.z)) < 1 ? 1 : 0;
  }

  /// <summary>
  /// Alerte un ennemi vivant qui ne rentre pas au camp. Les sangliers ne sont
  /// jamais alertés.
  /// </summary>
  static void alerter(Ennemi e) { if (J.ennemi_vivant(e) && e.etat != E_RETURN && e.espece != SANGLIER) { e.etat = E_AGGRO; e.perdu = 0; } }
  // Appel à l'aide : les membres d'une même famille, à moins de 14 m, se répondent.
  static void alerter_famille(Ennemi e) {
    // The caller is alerted first. The loop then spreads the call to enemies of the same family,
    // in the same world, within 14 m.
    alerter(e);
    for (int k = 0; k < ENNEMIS_MAX; k++) {
      Ennemi f = J.ennemis[k];
      // The comparison is by family, not species, so SQUELETTE, SQUELETTE_ARCHER and GARDIEN_OS
      // answer each other.
      if (object.ReferenceEquals(f, e) || !J.ennemi_hostile(f) || ESP[f.espece].famille != ESP[e.espece].famille) continue;
      if (f.instance != e.instance || J.len3(J.sub3(f.pos, e.pos)) >= 14) continue;
      if (J.est_boss(f.espece)) continue;  // le boss ne répond pas à l'appel
      alerter(f);
    }
  }

  // --- combat ----------------------------------------------------------------
  public static bool ennemi_blesser(Ennemi e, float degats) {
    // Returns true only on the hit that kills. Dead or dying targets are ignored and give false.
    if (!J.ennemi_vivant(e)) return false;
    e.pv -= degats;
    e.flash = 0.15f;
    // The first lethal hit on chief 5 revives it at 45% health in phase 2, clears its shake and
    // strike, gives it a 1.6 s pause before striking again, and calls its family.
    if (e.pv <= 0 && e.chef == 5 && e.phase_boss == 1) {
      e.phase_boss = 2; e.pv = e.pv_max * 0.45f; e.secousse = 0; e.coup = 0; e.recharge = 1.6f;
      C_hud.hud_annoncer("Le Chevalier Vert ramasse sa tête… et se relève en riant !", 3.5f);
      C_son.son_jouer(SON_RELEVE, e.pos, 1.3f);
      alerter_famille(e);
      return false;
    }
    if (e.pv <= 0) {
      // Dying clears aiming and strikes but leaves secousse in place, so maj_mort still knows
      // which side the shot came from.
      e.pv = 0; e.etat = E_DYING; e.temps_mort = 0; e.vise = 0; e.coup = 0;
      // A boss death is reported to C_instance.
      if (J.est_boss(e.espece)) C_instance.instance_boss_vaincu();
      // la secousse de l'impact reste : elle se lit pendant la chute
      return true;
    }
    // A boss left under 30% flees for 4 s. Otherwise it charges for 9 s. Both timers are restarted
    // on every hit.
    if (e.espece == SANGLIER) { e.etat = e.pv < e.pv_max * .3f ? E_FLEE : E_CHARGE; e.minuterie = e.etat == E_FLEE ? 4 : 9; }
    else if (!J.est_boss(e.espece)) alerter_famille(e);
    else if (e.etat == E_IDLE_HOSTILE) brehus_engager(e);  // le boss sortant de sa torpeur
    return false;
  }
  /// <summary>L'ennemi renonce : le sanglier se remet à paître, les autres rentrent au camp.</summary>
  public static void ennemi_calmer(Ennemi e) {
    // Only living enemies react. Bosses keep their state, since neither branch covers them.
    if (!J.ennemi_vivant(e)) return;
    // The boar's origin moves to where it stopped, so it grazes around that spot from now on.
    if (e.espece == SANGLIER) { e.etat = E_IDLE; e.origine = e.pos; e.minuterie = hasard_entre(2, 5); }
    else if (!J.est_boss(e.espece)) { e.etat = E_RETURN; e.vise = 0; }
  }

  static v3 collisions(Ennemi e, v3 p, float rayon, bool rester_foret) {
    // Forest obstacles are only checked outside instances. Each overlapping circle pushes the
    // point onto its edge at distance o.r + rayon.
    if (!e.instance) {
      Liste il; int n2 = C_monde.obstacles_proches(p.x, p.z, out il);
      for (int q = 0; q < n2; q++) { ref Obstacle o = ref J.obstacles.d[il[q]]; float a = p.x - o.x, b = p.z - o.z, r2 = o.r + rayon;
        // A square test rejects far obstacles before the square root. A distance of almost zero is
        // skipped to avoid dividing by zero.
        if (a > r2 || a < -r2 || b > r2 || b < -r2) continue; float d = J.sqrtf_(a * a + b * b);
        if (d < r2 && d > 0.0001f) { p.x = o.x + a / d * r2; p.z = o.z + b / d * r2; } }
    }
    // les ennemis se poussent entre eux
    for (int i = 0; i < ENNEMIS_MAX; i++) {
      Ennemi o = J.ennemis[i];
      if (object.ReferenceEquals(o, e) || !J.ennemi_vivant(o)) continue;
      v3 d = J.sub3(p, o.pos); d.y = 0;
      float dl = J.len3(d), r2 = rayon + ESP[o.espece].rayon * o.echelle;
      // Each overlap moves this enemy by half of it. For example, radii 0.45 and 0.45 give r2 =
      // 0.9, and at 0.6 apart the step is 0.15 m. The other enemy moves its own half when it
      // updates.
      if (dl < r2 && dl > 0.0001f) p = J.add3(p, J.mul3(d, (r2 - dl) / dl * 0.5f));
    }
    // Inside an instance the instance's own walls decide, and the water and world-limit checks
    // below are skipped.
    if (e.instance) return C_instance.instance_collision(p, rayon);
    // les ennemis restent hors de l'eau
    if (C_monde.monde_eau(p.x, p.z)) { p = e.pos; if (rester_foret) e.destination = e.origine; }
    // Keeps the point inside the world with a margin of 10 m for enemies that stay in the forest
    // and 2 m for the others.
    p = C_monde.monde_limiter(p, rester_foret ? 10 : 2);
    return p;
  }

  // --- animation des quadrupèdes ---
  static void anim_quadrupede(Ennemi e, float dt, float marche, float pente) {
    // Heights sampled 0.5 m ahead and 0.5 m behind are 1 m apart, so atan2(av − ar, 1) is the
    // slope angle. Every caller in this file passes pente = 1.
    Modele m = e.mo;
    v3 d = J.V3(J.sinf_(e.cap), 0, J.cosf_(e.cap)), p = e.pos;
    // le dos épouse la pente
    float av = C_monde.hauteur(p.x + d.x * 0.5f, p.z + d.z * 0.5f), ar = C_monde.hauteur(p.x - d.x * 0.5f, p.z - d.z * 0.5f);
    Noeud tr = J.N(m, e.corps);
    tr.rot.x = J.lerpf(tr.rot.x, -J.atan2f_(av - ar, 1) * pente, J.taux(6, dt));
    // lent reaches 1 at walking speed. vite runs from 0 at 2 m/s to 1 at 6 m/s, blending the
    // walking gait into the gallop.
    float lent = J.minf(1, e.vitesse / marche), vite = J.clampf((e.vitesse - 2) / 4, 0, 1);
    e.phase += dt * (2 + e.vitesse * 2.4f);
    // The stride swing is 0.45 × lent + 0.25 × vite, so a standing animal keeps its legs still.
    float foul = 0.45f * lent + 0.25f * vite, dec = J.lerpf(J.PI, J.HALF_PI, vite);
    J.N(m, e.pattes[0]).rot.x = J.sinf_(e.phase) * foul;
    // The rear legs are offset by dec × (1 − vite): PI at a walk, shrinking to 0 at full speed. At
    // full speed paws 0 and 3, and paws 1 and 2, share one phase.
    J.N(m, e.pattes[3]).rot.x = J.sinf_(e.phase + dec * (1 - vite)) * foul;  // galop : diagonales
    J.N(m, e.pattes[1]).rot.x = J.sinf_(e.phase + J.PI) * foul;
    J.N(m, e.pattes[2]).rot.x = J.sinf_(e.phase + J.PI + dec * (1 - vite)) * foul;
    // les jarrets : le talon se lève à la fin de l'appui
    for (int k = 0; k < 4; k++) if (e.jarrets[k] >= 0) {
      // The hock lift uses a fixed per-leg phase from anim_quadrupede_dephasage. The rear legs add
      // the same gait offset as their hips.
      float ph = e.phase + anim_quadrupede_dephasage[k] + (k >= 2 ? dec * (1 - vite) : 0);
      // max(0, −cos) is non-zero for only half of each cycle, so the lower leg bends only during
      // that half.
      float lv = J.maxf(0, -J.cosf_(ph)) * (0.7f * lent + 0.3f * vite);
      // Front hocks bend one way and rear hocks the other, by 0.9 and 0.8 of the lift.
      J.N(m, e.jarrets[k]).rot.x = k < 2 ? lv * 0.9f : -lv * 0.8f;
    }
    tr.pos.y = J.absf(J.sinf_(e.phase)) * 0.04f * lent;  // rebond de la foulée
    float pai = e.etat == E_IDLE ? 1 : 0;  // au repos : la bête baisse la tête
    Noeud tt = J.N(m, e.tete);
    float coup_t = 0;
    // The strike timer falls at 2.2 per second, lasting about 0.45 s. The head bob peaks at 0.5
    // when coup reaches 0.5.
    if (e.coup > 0) { e.coup = J.maxf(0, e.coup - dt * 2.2f); coup_t = J.sinf_((1 - e.coup) * J.PI) * 0.5f; }
    tt.rot.x = J.lerpf(tt.rot.x, 0.55f * pai + J.sinf_(e.phase * 0.5f) * 0.04f - 0.15f * vite + coup_t, J.taux(8, dt));
    // Grey wolves wag at 5 rad/s with 0.25 amplitude. Other quadrupeds wag at 12 rad/s with 0.1
    // for bears and 0.5 otherwise.
    J.N(m, e.queue).rot.z = J.sinf_((float)J.temps_jeu * (e.espece == LOUP_GRIS ? 5 : 12)) * (e.espece == LOUP_GRIS ? 0.25f : e.espece == OURS ? 0.1f : 0.5f);
  }

  static void anim_bipede(Ennemi e, float dt) {
    Modele m = e.mo;
    DefEspece S = ESP[e.espece];
    // marche reaches 1 at the species' walking speed, and it scales leg swing, knee bend and body
    // bob.
    float marche = J.minf(1, e.vitesse / S.marche);
    // Goblins step faster for the same speed (2.2 against 1.7 per m/s).
    e.phase += dt * (3 + e.vitesse * (e.espece == GOBELIN ? 2.2f : 1.7f));
    float s = J.sinf_(e.phase) * marche;
    J.N(m, e.jambe_g).rot.x = s * 0.6f;
    J.N(m, e.jambe_d).rot.x = -s * 0.6f;
    if (e.genou_g >= 0) {  // genoux, à contretemps des cuisses
      float c = J.cosf_(e.phase);
      // The left knee bends when cos(phase) is negative and the right when it is positive, so the
      // knees alternate against the thighs.
      J.N(m, e.genou_g).rot.x = 0.06f + marche * (0.1f + 0.9f * J.maxf(0, -c));
      J.N(m, e.genou_d).rot.x = 0.06f + marche * (0.1f + 0.9f * J.maxf(0, c));
    }
    J.N(m, e.corps).pos.y = J.absf(J.cosf_(e.phase)) * 0.05f * marche;
    Noeud bg = J.N(m, e.bras_g), bd = J.N(m, e.bras_d);
    bool charge = e.etat == E_AGGRO;
    if (e.vise > 0) {
      // en visant : les deux bras tendus, la corde tirée, le torse de profil
      float t = J.minf(1, e.vise / 0.4f);
      bg.rot.x = J.lerpf(bg.rot.x, -1.5207964f, J.taux(14, dt)); bg.rot.z = 0;
      bd.rot.x = J.lerpf(bd.rot.x, -1.4707963f, J.taux(14, dt)); bd.rot.z = J.lerpf(0, -0.9f, t); bd.rot.y = J.lerpf(0, 0.9f, t);
      J.N(m, e.corps).rot.y = J.lerpf(J.N(m, e.corps).rot.y, -0.5f, J.taux(10, dt));
      // Aiming straightens the left elbow and bends the right elbow to -1.2 rad at full draw.
      if (e.coude_g >= 0) { J.N(m, e.coude_g).rot.x = J.lerpf(J.N(m, e.coude_g).rot.x, 0, J.taux(14, dt));
        J.N(m, e.coude_d).rot.x = J.lerpf(J.N(m, e.coude_d).rot.x, -1.2f * t, J.taux(14, dt)); }
    } else {
      // le gardien d'os lève son bouclier en combat
      bg.rot.x = J.lerpf(bg.rot.x, -s * 0.6f - (charge && e.espece == GARDIEN_OS ? 0.8f : 0), J.taux(8, dt));
      bg.rot.z = 0;
      bg.rot.y = J.lerpf(bg.rot.y, charge && e.espece == GARDIEN_OS ? -1 : 0, J.taux(8, dt));
      bd.rot.y = J.lerpf(bd.rot.y, 0, J.taux(8, dt)); bd.rot.z = J.lerpf(bd.rot.z, 0, J.taux(8, dt));
      J.N(m, e.corps).rot.y = J.lerpf(J.N(m, e.corps).rot.y, 0, J.taux(8, dt));
      if (e.coup > 0) {  // le coup d'arme : frappe puis retour
        // Strike curve: k = 1 − coup. In the first half the arm rises as sin(kπ) to -2.6 rad at k
        // = 0.5, then it sweeps linearly to 0.4 rad. maj_hostile and maj_brehus apply damage as
        // coup crosses 0.55, just before the peak.
        e.coup = J.maxf(0, e.coup - dt * 2.2f);
        float k = 1 - e.coup;
        bd.rot.x = k < 0.5f ? -2.6f * J.sinf_(k * J.PI) : J.lerpf(-2.6f, 0.4f, (k - 0.5f) * 2);
        // The elbow follows the same shape: -1.3 rad at k = 0.5, then back to -0.1.
        if (e.coude_d >= 0) J.N(m, e.coude_d).rot.x = k < 0.5f ? -1.3f * J.sinf_(k * J.PI * 2 * 0.5f) : J.lerpf(-1.3f, -0.1f, (k - 0.5f) * 2);
      } else {
        bd.rot.x = J.lerpf(bd.rot.x, s * 0.5f - (charge ? 0.6f : 0), J.taux(8, dt));
        // le coude plie avec le balancier, davantage en combat
        if (e.coude_d >= 0) J.N(m, e.coude_d).rot.x = J.lerpf(J.N(m, e.coude_d).rot.x, -0.25f - (charge ? 0.45f : 0.1f * J.absf(s)), J.taux(8, dt));
      }
      // A fighting GARDIEN_OS holds the left elbow at -1 rad with the arm turned in, raising the
      // shield side.
      if (e.coude_g >= 0) J.N(m, e.coude_g).rot.x = J.lerpf(J.N(m, e.coude_g).rot.x, charge && e.espece == GARDIEN_OS ? -1 : -0.25f - (charge ? 0.35f : 0), J.taux(8, dt));
    }
    // The head scans with an amplitude of 0.4 rad at rest and 0.12 in combat. Adding the heading
    // keeps neighbours out of step.
    J.N(m, e.tete).rot.y = J.sinf_((float)J.temps_jeu * 2 + e.cap) * (charge ? 0.12f : 0.4f);
  }

  /// <summary>Secousse d'impact : direction du trait et force.</summary>
  public static void ennemi_secouer(Ennemi e, v3 dir, float force) {
    // Works on dying enemies too, since only actif is checked. The death fall reads the direction
    // stored here.
    if (!e.actif) return;
    dir.y = 0;
    float sl = J.len3(dir);
    // A zero-length horizontal direction is replaced by the enemy's backward vector.
    if (sl < 0.0001f) dir = J.V3(-J.sinf_(e.cap), 0, -J.cosf_(e.cap)); else dir = J.mul3(dir, 1 / sl);
    // sec_avant is the shot direction's dot product with the enemy's forward vector. sec_cote is
    // its dot product with the perpendicular axis.
    e.sec_avant = dir.x * J.sinf_(e.cap) + dir.z * J.cosf_(e.cap);
    e.sec_cote = dir.x * J.cosf_(e.cap) - dir.z * J.sinf_(e.cap);
    float amp = J.est_boss(e.espece) ? 0.35f : e.elite ? 0.6f : 1;  // le plus grand s'ébranle moins
    // For example, an elite hit at force 1 shakes for 0.38 × 1 × 0.6 = 0.228 s. Force is clamped
    // to 0.4–1.6 first.
    e.secousse = DUREE_SECOUSSE * J.clampf(force, 0.4f, 1.6f) * amp;
  }

  static void appliquer_secousse(Ennemi e, float dt) {
    // Reaction is never -1 for templates built by debut_gabarit. The guard covers any enemy
    // without it.
    if (e.reaction < 0) return;
    Modele m = e.mo;
    Noeud n = J.N(m, e.reaction);
    // With no shake left, the reaction node is put back to rest, so earlier offsets do not linger.
    if (e.secousse <= 0) { n.rot = J.V3(0, 0, 0); n.pos = J.V3(0, 0, 0); return; }
    e.secousse = J.maxf(0, e.secousse - dt);
    float t = 1 - e.secousse / DUREE_SECOUSSE;  // 0 à l'impact, 1 au retour
    // w rises as a sine, damped by exp(−1.5t). For example, t = 0.3125 gives sin(π/2) × exp(−0.47)
    // ≈ 0.63. From t = 0.625 on, min(1, 1.6t) holds the sine at π, so w is 0.
    float w = J.sinf_(J.PI * J.minf(1, t * 1.6f)) * J.expf_(-t * 1.5f);  // un aller-retour amorti
    float inc = ESP[e.espece].quadrupede ? 0.16f : 0.26f;
    n.rot.x = inc * w * e.sec_avant;     // dans l'axe du trait
    n.rot.z = -inc * 0.8f * w * e.sec_cote;
    n.pos.y = ESP[e.espece].quadrupede ? 0.05f * w : -0.03f * w;
    Noeud tete = J.N(m, e.tete);
    // Quadrupeds nod the head by an amount scaled by dt × 12 per frame. anim_quadrupede eases it
    // back on later frames.
    if (ESP[e.espece].quadrupede) { tete.rot.x -= 0.4f * w * dt * 12; return; }
    // la tête part selon le côté d'où vient le trait
    tete.rot.x = -0.45f * w * (e.sec_avant < 0 ? 1 : -0.6f);
    // les bras s'écartent, les genoux fléchissent
    if (e.bras_g >= 0) { J.N(m, e.bras_g).rot.z += 0.5f * w; J.N(m, e.bras_d).rot.z -= 0.5f * w; }
    if (e.genou_g >= 0) { J.N(m, e.genou_g).rot.x += 0.35f * w; J.N(m, e.genou_d).rot.x += 0.35f * w; }
  }

  // --- la chute ---
  // Le corps perd l'équilibre d'abord (genoux, bras, tête), puis s'abat et rebondit
  // légèrement au sol. Un quadrupède s'étale sur le flanc.
  static float ease_chute(float f) { f = J.clampf(f, 0, 1); return f * f; }
  /// <summary>
  /// A damped bounce of 6 cm amplitude. At t = 0.1 it is exp(−0.7) × sin(2.2) × 0.06 ≈ 0.024 m.
  /// Before the landing time t is negative and it returns 0.
  /// </summary>
  static float rebond(float t) { return t <= 0 ? 0 : J.expf_(-t * 7) * J.sinf_(t * 22) * 0.06f; }

  static void maj_mort(Ennemi e, float dt) {
    Modele m = e.mo;
    e.temps_mort += dt;
    e.vitesse = 0;
    float t = e.temps_mort;
    // Falls are applied to the reaction node so the body pose below it can be set freely.
    Noeud corps = e.reaction >= 0 ? J.N(m, e.reaction) : J.N(m, e.corps);
    // The fall direction depends on whether the shot came mostly from the front (sec_avant above
    // 0.2).
    float choc = e.sec_avant > 0.2f ? 1f : -1f;              // selon le côté du tir
    if (ESP[e.espece].quadrupede) {
      // Quadruped timing: the hit is absorbed over 0.25 s, the fall runs from 0.12 s to 0.54 s,
      // then the body bounces.
      float fleche = J.lisser(0, 0.25f, t);                  // le coup encaissé
      float chute = ease_chute((t - 0.12f) / 0.42f);         // puis la chute
      float cote = e.sec_cote >= 0 ? 1 : -1;
      // The body comes to rest at a height that matches each species' flank: 0.2 for wolves, 0.5
      // for bears, 0.26 otherwise.
      corps.pos.y = J.lerpf(-0.12f * fleche, e.espece == LOUP_GRIS ? 0.2f : e.espece == OURS ? 0.5f : 0.26f, chute) - rebond(t - 0.54f);
      // The animal rolls a quarter turn onto the side that sec_cote points to.
      corps.rot.z = -cote * (J.HALF_PI * chute + rebond(t - 0.54f) * 2);   // s'étale d'un côté
      corps.rot.x = 0;
      for (int i = 0; i < 4; i++) {
        J.N(m, e.pattes[i]).rot.x = J.lerpf(J.N(m, e.pattes[i]).rot.x, (i < 2 ? .5f : -.4f) * (1 - chute) + 0.25f * chute, J.taux(6, dt));
        if (e.jarrets[i] >= 0) J.N(m, e.jarrets[i]).rot.x = (i < 2 ? 1 : -.9f) * fleche * (1 - 0.6f * chute);
      }
      J.N(m, e.tete).rot.x = J.lerpf(J.N(m, e.tete).rot.x, 0.35f * chute, J.taux(5, dt));
      if (e.queue >= 0) J.N(m, e.queue).rot.z = 0;
    } else if (ESP[e.espece].famille == FAM_MORTS) {
      // les morts s'effondrent sur eux-mêmes : les genoux d'abord, le buste ensuite
      float deseq = ease_chute(t / 0.45f);
      float chute = J.lisser(0.3f, 0.75f, t);
      corps.pos.y = -0.62f * deseq - rebond(t - 0.45f);
      corps.rot.x = choc * -0.9f * chute;
      if (e.genou_g >= 0) { J.N(m, e.genou_g).rot.x = 2.2f * deseq; J.N(m, e.genou_d).rot.x = 1.9f * deseq; }
      J.N(m, e.jambe_g).rot.x = -1.4f * deseq; J.N(m, e.jambe_d).rot.x = -1.2f * deseq;
      J.N(m, e.bras_g).rot = J.V3(-0.3f * deseq, 0, 0.9f * deseq);  // bras ballants
      J.N(m, e.bras_d).rot = J.V3(-0.5f * deseq, 0, -0.8f * deseq);
      if (e.coude_g >= 0) { J.N(m, e.coude_g).rot.x = -0.6f * deseq; J.N(m, e.coude_d).rot.x = -0.9f * deseq; }
      J.N(m, e.tete).rot = J.V3(0.9f * chute, 0, 0.35f * chute);
    } else {
      float spasme = J.lisser(0, 0.22f, t);
      // Other bipeds jolt for 0.22 s, topple a quarter turn between 0.15 s and 0.65 s, then bounce
      // once on landing.
      float chute = ease_chute((t - 0.15f) / 0.5f);  // déséquilibre d'abord, chute après
      float sub = rebond(t - 0.65f);                 // rebond à l'atterrissage
      corps.pos.y = J.lerpf(-0.16f * spasme, 0.14f, chute);
      corps.rot.x = choc * (-J.HALF_PI * chute - sub);
      if (e.genou_g >= 0) { J.N(m, e.genou_g).rot.x = J.lerpf(1.1f * spasme, 0.45f, chute); J.N(m, e.genou_d).rot.x = J.lerpf(0.9f * spasme, 0.2f, chute); }
      J.N(m, e.jambe_g).rot.x = J.lerpf(-0.5f * spasme, -0.15f, chute); J.N(m, e.jambe_d).rot.x = J.lerpf(-0.35f * spasme, 0.05f, chute);
      float spasme_b = J.lisser(0.1f, 0.6f, t);
      J.N(m, e.bras_g).rot = J.V3(-1.2f * spasme_b * choc, 0, 0.7f * spasme_b);
      J.N(m, e.bras_d).rot = J.V3(-1.0f * spasme_b * choc, 0, -0.9f * spasme_b);
      if (e.coude_g >= 0) { J.N(m, e.coude_g).rot.x = -0.3f * spasme_b; J.N(m, e.coude_d).rot.x = -0.5f * spasme_b; }
      J.N(m, e.tete).rot = J.V3(0.3f * choc * chute, 0.5f * J.lisser(0.5f, 0.9f, t), 0);
    }
    // un corps à butin reste 120 s, un gibier non dépecé 60 s, les autres 15 s ;
    // il s'enfonce dans le sol pendant les 3 dernières secondes
    float duree = J.ennemi_a_butin(e) ? 120
      : (e.espece == SANGLIER || e.espece == LOUP_GRIS || e.espece == OURS) && !e.depece ? 60
      : 15;
    // During the last 3 s the corpse sinks 0.4 m per second, 1.2 m in all, before the slot is
    // freed.
    if (e.temps_mort > duree - 3) e.pos.y -= dt * 0.4f;
    if (e.temps_mort > duree) {
      // Closes the loot window if one is open, then frees the model copy and the slot.
      if (C_butin.butin_ouvert()) C_butin.butin_fermer();
      e.actif = false; J.mo_liberer(e.mo);
    }
  }

  // --- IA ----------------------------------------------------------------------

  static void maj_sanglier(Ennemi e, float dt) {
    v3 vers_joueur = J.V3(0, 0, 0); float d_j = 999;
    // Boars only react to a living archer outside instances. Otherwise d_j stays 999, so a charge
    // ends at once through the 40 m check.
    if (J.archer_vivant() && !C_instance.en_instance) { vers_joueur = J.sub3(J.archer.pos, e.pos); vers_joueur.y = 0; d_j = J.len3(vers_joueur); }
    float vit = 0; v3 cible = J.V3(0, 0, 0);
    e.minuterie -= dt; e.recharge -= dt;
    switch (e.etat) {
      case E_IDLE:
        if (e.minuterie <= 0) {  // piétine, puis repart
          e.etat = E_WANDER;
          // A wander point 3 to 12 m from origine in a random direction, with 12 s to reach it.
          float a = hasard() * J.TAU, r2 = hasard_entre(3, 12);
          e.destination = J.add3(e.origine, J.V3(J.cosf_(a) * r2, 0, J.sinf_(a) * r2));
          e.minuterie = 12;
        } break;
      case E_WANDER: {
        cible = J.sub3(e.destination, e.pos); cible.y = 0; vit = ESP[SANGLIER].marche;
        if (J.len3(cible) < 0.6f || e.minuterie <= 0) { e.etat = E_IDLE; e.minuterie = hasard_entre(2, 6); }
      } break;
      case E_CHARGE:
        cible = vers_joueur; vit = ESP[SANGLIER].course;
        // At most one 14-point tusk hit every 1.3 s within 1.3 m, scaled by the level gap through
        // ennemi_mod_subis.
        if (d_j < 1.3f && e.recharge <= 0) { C_archer.archer_blesser(14 * ennemi_mod_subis(e), e.pos); e.recharge = 1.3f; }
        if (d_j < 1.1f) vit = 0;   // au contact : il ne pousse pas plus loin
        if (e.minuterie <= 0 || d_j > 40) ennemi_calmer(e);
        break;
      case E_FLEE:
        // A fleeing boar runs straight away from the archer, or straight ahead when the archer is
        // absent.
        cible = d_j < 900 ? J.mul3(vers_joueur, -1) : J.V3(J.sinf_(e.cap), 0, J.cosf_(e.cap));
        vit = 6.5f; if (e.minuterie <= 0) ennemi_calmer(e);
        break;
    }
    // A charging boar turns at rate 8 and otherwise at rate 3, so it homes in hard only while
    // charging.
    if (J.len3(cible) > 0.01f) { cible = J.norm3(cible); e.cap = J.lerp_angle(e.cap, J.atan2f_(cible.x, cible.z), J.minf(1, dt * (e.etat == E_CHARGE ? 8 : 3))); }
    e.vitesse = J.lerpf(e.vitesse, vit, J.minf(1, dt * 4));
    v3 d2 = J.V3(J.sinf_(e.cap), 0, J.cosf_(e.cap));
    // The boar is the only caller passing rester_foret = true, so water sends it back toward its
    // origin.
    v3 p = collisions(e, J.add3(e.pos, J.mul3(d2, e.vitesse * dt)), ESP[SANGLIER].rayon, true);
    p.y = C_monde.hauteur(p.x, p.z);
    e.pos = p;
    anim_quadrupede(e, dt, ESP[SANGLIER].marche, 1);
    // The boar shows its bar when hurt or within 14 m.
    e.jauge_visible = e.pv < e.pv_max || d_j < 14;
  }

  // --- le tir des archers ennemis ---
  /// <summary>Trait tiré par un archer ennemi vers l'archer (30 m/s).</summary>
  static void tirer_trait(Ennemi e) {
    // The arrow leaves 1.45 m up and 0.5 m in front of the archer enemy. It aims at the archer's
    // chest height, 1.1 m up, with up to 25 cm of horizontal scatter.
    v3 avant = J.V3(J.sinf_(e.cap), 0, J.cosf_(e.cap));
    v3 origine = J.add3(J.add3(e.pos, J.V3(0, 1.45f, 0)), J.mul3(avant, 0.5f));
    v3 cible = J.add3(J.archer.pos, J.V3(hasard_entre(-.25f, .25f), 1.1f, hasard_entre(-.25f, .25f)));
    // Uses the first free slot of the 16-slot pool. If none is free, nothing is fired and no sound
    // plays.
    for (int k = 0; k < traits.Length; k++) {
      if (traits[k].actif) continue;
      // Damage is fixed at firing time from degats_de and the level gap.
      traits[k] = new Trait(true, origine, J.mul3(J.norm3(J.sub3(cible, origine)), 30), 0, degats_de(e) * ennemi_mod_subis(e));
      C_son.son_jouer(SON_TIR, e.pos, 0.7f);
      return;
    }
  }

  static void maj_traits(float dt) {
    for (int k = 0; k < traits.Length; k++) {
      Trait t = traits[k]; if (!t.actif) continue;
      t.vie += dt;
      // Four substeps per frame: at 60 fps a 30 m/s arrow moves 0.125 m per step, well under the
      // 0.42 m hit radius.
      for (int i = 0; i < 4 && t.actif; i++) {
        t.pos = J.add3(t.pos, J.mul3(t.vel, dt / 4));
        // The arrow stops on instance walls or below the ground height.
        if ((J.dans_instance(t.pos) && C_instance.instance_solide(t.pos)) || t.pos.y < C_monde.hauteur(t.pos.x, t.pos.z)) { t.actif = false; C_son.son_jouer(SON_IMPACT, t.pos, 0.3f); break; }
        v3 a = J.archer.pos;
        // zh clamps the arrow height to the archer's body, from 0.2 m to 1.75 m above the feet, so
        // the test is against a vertical segment.
        float zh = J.clampf(t.pos.y, a.y + 0.2f, a.y + 1.75f);
        if (J.archer.mort) continue;
        // The hit origin passed is pos − vel, a point back along the arrow's path.
        if (J.len3(J.sub3(t.pos, J.V3(a.x, zh, a.z))) < 0.42f) { C_archer.archer_blesser(t.degats, J.sub3(t.pos, t.vel)); t.actif = false; }
      }
      // A 3 s lifetime limits range to about 90 m.
      if (t.vie > 3) t.actif = false;
    }
  }

  /// <summary>Appelle un esprit du loup allié pour la durée donnée.</summary>
  public static Ennemi ennemi_invoquer_esprit(v3 pos, float duree) {
    // Any ally already active is removed first, so one spirit exists at a time.
    for (int i = 0; i < ENNEMIS_MAX; i++)  // un seul esprit à la fois
      if (J.ennemis[i].actif && J.ennemis[i].allie) { J.ennemis[i].actif = false; J.mo_liberer(J.ennemis[i].mo); }
    Ennemi e = ennemi_creer(ESPRIT_LOUP, pos, pos);
    if (e == null) return null;
    // proie = -1 means no prey yet, and minuterie serves as its remaining lifetime.
    e.allie = true; e.proie = -1;
    e.minuterie = duree; e.etat = E_IDLE_HOSTILE;
    e.instance = C_instance.en_instance;
    e.cap = J.archer.cap;
    // It takes the archer's level, and its 999 HP are set after ennemi_creer's own level roll. The
    // first bite waits 0.5 s.
    e.niveau = J.archer.niveau;
    e.pv = e.pv_max = 999;
    e.recharge = 0.5f;
    return e;
  }

  /// <summary>L'esprit du loup chasse les ennemis proches de l'archer, sinon le suit.</summary>
  static void maj_esprit(Ennemi e, float dt) {
    e.minuterie -= dt; e.recharge -= dt;
    // The spirit leaves when its time runs out, the archer dies or the archer changes world.
    if (e.minuterie <= 0 || J.archer.mort || e.instance != C_instance.en_instance) { C_son.son_jouer(SON_LOUP, e.pos, 0.5f); e.actif = false; J.mo_liberer(e.mo); return; }
    Ennemi cible = e.proie >= 0 ? J.ennemis[e.proie] : null;
    // Prey is dropped once it is no longer hostile, is in the other world, or is more than 24 m
    // from the archer.
    if (cible != null && (!J.ennemi_hostile(cible) || cible.instance != e.instance || J.dist2d(cible.pos.x, cible.pos.z, J.archer.pos.x, J.archer.pos.z) > 24)) { cible = null; e.proie = -1; }
    if (cible == null) {  // nouvelle proie : de préférence la cible de l'archer, ou qui l'attaque
      float dmin = 18;
      for (int i = 0; i < ENNEMIS_MAX; i++) {
        Ennemi n = J.ennemis[i];
        if (!J.ennemi_hostile(n) || n.instance != e.instance) continue;
        // Score is distance to the archer, minus 8 for the archer's current target and minus 4 for
        // enemies in aggro, and it must beat 18. The archer's target at 20 m scores 12 and is
        // chosen. A plain enemy at 20 m is skipped.
        float sc = J.dist2d(n.pos.x, n.pos.z, J.archer.pos.x, J.archer.pos.z) - (object.ReferenceEquals(n, C_archer.ennemi_cible) && C_archer.cible_t > 0 ? 8 : 0) - (n.etat == E_AGGRO ? 4 : 0);
        if (sc < dmin) { dmin = sc; e.proie = i; cible = n; }
      }
    }
    v3 but = default; float vit = 0;
    if (cible != null) { but = cible.pos; vit = ESP[ESPRIT_LOUP].course; }
    else {  // sans proie : au flanc de l'archer, un peu en arrière
      // In the archer's frame this point is 1.6 m to one side and 1.2 m behind.
      v3 devant = J.V3(J.cosf_(J.archer.cap) * 1.6f - J.sinf_(J.archer.cap) * 1.2f, 0, -J.sinf_(J.archer.cap) * 1.6f - J.cosf_(J.archer.cap) * 1.2f);
      but = J.add3(J.archer.pos, devant);
      float dd = J.dist2d(but.x, but.z, e.pos.x, e.pos.z);
      // Beyond 6 m the spirit runs. Between 0.8 m and 6 m it walks at 1.3 times walking speed, and
      // within 0.8 m it stops.
      vit = dd > 6 ? ESP[ESPRIT_LOUP].course : dd > 0.8f ? ESP[ESPRIT_LOUP].marche * 1.3f : 0;
    }
    v3 dv = J.sub3(but, e.pos); dv.y = 0;
    float dlen = J.len3(dv);
    // It stops 1.1 m plus the prey's scaled radius from the prey's centre.
    float arret = cible != null ? 1.1f + ESP[cible.espece].rayon * cible.echelle : 0.8f;  // à portée de crocs
    if (dlen > arret && vit > 0) {
      e.vitesse = J.lerpf(e.vitesse, vit, J.minf(1, dt * 5));
      e.cap = J.lerp_angle(e.cap, J.atan2f_(dv.x, dv.z), J.minf(1, dt * 8));
      v3 p = J.add3(e.pos, J.mul3(J.V3(J.sinf_(e.cap), 0, J.cosf_(e.cap)), e.vitesse * dt));
      p = collisions(e, p, ESP[ESPRIT_LOUP].rayon, false);
      // Inside an instance the ground is taken as height 0.
      p.y = e.instance ? 0 : C_monde.hauteur(p.x, p.z);
      e.pos = p;
    } else {
      e.vitesse = J.lerpf(e.vitesse, 0, J.minf(1, dt * 8));
      if (cible != null) {
        e.cap = J.lerp_angle(e.cap, J.atan2f_(dv.x, dv.z), J.minf(1, dt * 10));
        // One bite every 1.1 s, for 0.55 of the archer's arrow damage, aimed 0.8 m up the prey
        // scaled by its size.
        if (e.recharge <= 0) { e.recharge = 1.1f; e.coup = 1; C_archer.archer_toucher(cible, C_archer.archer_degats_fleche() * .55f, J.add3(cible.pos, J.V3(0, 0.8f * cible.echelle, 0)), TOUCHE_MORSURE, dv); C_son.son_jouer(SON_LOUP, e.pos, .6f); }
      }
    }
    anim_quadrupede(e, dt, ESP[ESPRIT_LOUP].marche, 1);
  }

  // --- ennemis hostiles : gobelins, loups, brigands, morts, ours, chevaliers ---

  static void maj_hostile(Ennemi e, float dt) {
    DefEspece S = ESP[e.espece];
    v3 vers_j = J.V3(0, 0, 0); float d_j = 999;
    // The archer counts only when alive and in the same world as this enemy. Otherwise d_j stays
    // 999.
    if (J.archer_vivant() && J.dans_instance(J.archer.pos) == e.instance) { vers_j = J.sub3(J.archer.pos, e.pos); vers_j.y = 0; d_j = J.len3(vers_j); }
    // Sight reaches 60 m. In instances it also needs a clear line from 1.5 m above the enemy to
    // 1.4 m above the archer.
    bool voit_j = d_j < 60 && (!e.instance || C_instance.instance_vue_libre(J.add3(e.pos, J.V3(0, 1.5f, 0)), J.add3(J.archer.pos, J.V3(0, 1.4f, 0))));
    float home_d = J.dist2d(e.pos.x, e.pos.z, e.camp.x, e.camp.z);
    v3 cible = e.pos; float vit = 0;
    bool tir = false;
    e.minuterie -= dt;
    e.recharge -= dt;

    // Reach grows with echelle, so enlarged chiefs strike from further away.
    float portee = S.portee * e.echelle;

    switch (e.etat) {
      case E_IDLE_HOSTILE:
        if (d_j < S.aggro && voit_j) alerter_famille(e);
        else if (e.minuterie <= 0) {
          // In an instance the enemy alternates between origine and ronde when they are over 1 m
          // apart. Otherwise it only turns on the spot.
          if (e.instance) { if (J.len3(J.sub3(e.ronde, e.origine)) > 1) { e.etat = E_WANDER_HOSTILE; e.destination = J.len3(J.sub3(e.pos, e.origine)) < 1.5f ? e.ronde : e.origine; e.minuterie = 25; } else { e.minuterie = hasard_entre(3, 7); e.cap += hasard_entre(-1.2f, 1.2f); } }  // en instance : ronde entre deux points, ou sur place
          else { e.etat = E_WANDER_HOSTILE; float a = hasard() * J.TAU, r2 = (e.espece == OURS ? hasard_entre(2, 7) : e.espece == LOUP_GRIS ? hasard_entre(2, 5.5f) : hasard_entre(3, 12)) * 2; e.destination = J.add3(e.camp, J.V3(J.cosf_(a) * r2, 0, J.sinf_(a) * r2)); e.minuterie = 10; }
        }
        break;
      case E_WANDER_HOSTILE:
        cible = e.destination; vit = S.marche;
        if (d_j < S.aggro && voit_j) alerter_famille(e);
        else if (J.dist2d(e.pos.x, e.pos.z, cible.x, cible.z) < 0.7f || e.minuterie <= 0) { e.etat = E_IDLE_HOSTILE; e.minuterie = hasard_entre(2, 6); }
        break;
      case E_AGGRO:
        // A distance over 900 means the sentinel 999: no living archer in this world.
        if (d_j > 900) { e.etat = E_RETURN; break; }  // l'archer n'est plus dans le même monde
        cible = J.archer.pos; vit = S.course;
        // After 8 s without sight the enemy gives up and returns.
        if (!voit_j) { e.perdu += dt; if (e.perdu > 8) { e.etat = E_RETURN; break; } }
        else e.perdu = 0;
        // l'archer squelette recule quand on le serre de près, sinon il vise
        if (e.espece == SQUELETTE_ARCHER) {
          if (e.recul > 0) {
            e.recul -= dt;
            // While backing off it walks at 1.8 times walking speed toward a point 3 m straight
            // away from the archer, and it cannot aim.
            cible = J.add3(e.pos, J.mul3(J.norm3(vers_j), -3));
            vit = S.marche * 1.8f;
            e.vise = 0;
          } else if (voit_j && d_j < portee) {
            vit = 0; tir = true;
            // Closer than 4.5 m, with the next shot under 0.8 s away, it backs off for 1.3 s.
            // Otherwise it starts aiming once its recharge is done.
            if (d_j < 4.5f && e.recharge < 0.8f) e.recul = 1.3f;
            else if (e.recharge <= 0 && e.vise <= 0) e.vise = 0.001f;  // il commence à viser
          }
        } else if (d_j < portee) {
          vit = 0; tir = true;
          // The swing sound plays for brigands, sword skeletons, bone guardians and knights:
          // species from BRIGAND up that are not quadrupeds.
          if (e.recharge <= 0) { e.coup = 1; e.recharge = S.recharge; if (e.espece >= BRIGAND && !S.quadrupede) C_son.son_jouer(SON_FRAPPE, e.pos, 0.6f); }
        }
        // Damage lands once, on the frame coup crosses 0.55 (coup + dt × 2.2 is about its previous
        // value). The extra 0.5 m of range still catches an archer stepping back.
        if (e.coup > 0 && e.coup < 0.55f && e.coup + dt * 2.2f >= 0.55f && d_j < portee + 0.5f) { C_archer.archer_blesser(degats_de(e) * ennemi_mod_subis(e), e.pos); C_son.son_jouer(S.son_cri, e.pos, 0.8f); }
        // The leash is laisse in instances and twice laisse in the forest. A goblin gives up 90 m
        // from its camp there.
        if (home_d > S.laisse * (e.instance ? 1f : 2)) e.etat = E_RETURN;
        break;
      case E_RETURN:
        // Returning enemies heal 33% of their maximum per second, so about 3 s from empty to full.
        cible = e.instance ? e.origine : e.camp; vit = S.course; e.vise = 0; e.pv = J.minf(e.pv_max, e.pv + e.pv_max * 0.33f * dt);
        // They are home within 1 m in instances and 4 m in the forest.
        if (J.dist2d(e.pos.x, e.pos.z, cible.x, cible.z) < (e.instance ? 1f : 4f)) { e.etat = E_IDLE_HOSTILE; e.minuterie = 2; e.perdu = 0; }
        break;
    }

    // la visée : immobile, il tire au bout de 0,8 s si l'archer est encore visible
    if (e.vise > 0) {
      e.vise += dt;
      vit = 0; tir = true;
      if (e.vise > 0.8f) {
        // The arrow is only loosed if the archer is still in sight and within range plus 3 m. The
        // recharge restarts either way.
        if (voit_j && d_j < portee + 3) tirer_trait(e);
        e.vise = 0; e.recharge = S.recharge;
      }
      // Leaving aggro cancels the aim.
      if (e.etat != E_AGGRO) e.vise = 0;
    }

    // déplacement
    v3 dir = J.V3(0, 0, 0);
    if (vit > 0) {
      // Inside instances the next waypoint from C_instance.instance_chemin replaces the straight
      // line to the target.
      dir = J.sub3(e.instance ? C_instance.instance_chemin(e.pos, cible) : cible, e.pos); dir.y = 0;
      if (J.len3(dir) < 0.05f) { dir = J.V3(0, 0, 0); vit = 0; }  // arrivé : on s'arrête net
    }
    // en combat, il fait face à l'archer
    v3 plein = (tir && d_j < 900) ? vers_j : dir;
    if (J.len3(plein) > 0.01f) { plein = J.norm3(plein); e.cap = J.lerp_angle(e.cap, J.atan2f_(plein.x, plein.z), J.minf(1, dt * 8)); }
    // When facing more than 1.2 rad away from the direction of travel, speed drops to 30% until it
    // turns.
    if (J.len3(dir) > 0.01f && J.absf(J.angle_vers(e.cap, J.atan2f_(dir.x, dir.z))) > 1.2f) vit *= 0.3f;
    e.vitesse = J.lerpf(e.vitesse, vit, J.minf(1, dt * 5));
    v3 dvx = J.V3(J.sinf_(e.cap), 0, J.cosf_(e.cap));
    v3 p2 = collisions(e, J.add3(e.pos, J.mul3(dvx, e.vitesse * dt)), S.rayon * e.echelle, false);
    p2.y = C_monde.hauteur(p2.x, p2.z);
    e.pos = p2;

    if (S.quadrupede) anim_quadrupede(e, dt, S.marche, 1);
    else anim_bipede(e, dt);
    // The bar shows when hurt, or when within 18 m and in sight.
    e.jauge_visible = e.pv < e.pv_max || (d_j < 18 && voit_j);
  }

  // --- les boss de crypte --------------------------------------------------------
  /// <summary>La définition du boss : Accolon au Sanctuaire, sinon Bréhus.</summary>
  public static DefBoss boss_de(Ennemi e) { return BOSS[e.espece == ACCOLON ? 1 : 0]; }

  /// <summary>Le boss relève trois morts autour de lui (le troisième est un archer).</summary>
  static void invoquer(Ennemi b) {
    // Each call raises invocations, which maj_brehus uses to limit its summons to three.
    DefBoss D = boss_de(b);
    b.invocations++;
    for (int k = 0; k < 3; k++) {
      v3 c = b.origine;
      // Default spots around origine: 6.5 m right and left, each 1.5 m back, and one 6 m back.
      v3 pos = J.add3(c, J.V3(k == 0 ? 6.5f : k == 1 ? -6.5f : 0, 0, k == 2 ? -6 : -1.5f));
      // de préférence un point libre, visible depuis le boss
      for (int i = 0; i < 12; i++) {
        float a = k * 2.1f + i * 0.9f, r2 = 4.5f;
        v3 q = J.add3(b.pos, J.V3(J.cosf_(a) * r2, 0, J.sinf_(a) * r2));
        if (!C_instance.instance_solide(J.V3(q.x, 1, q.z)) && C_instance.instance_vue_libre(J.add3(b.pos, J.V3(0, 1, 0)), J.V3(q.x, 1, q.z)))
          { pos = q; break; }
      }
      // The third minion is an archer. A full pool silently skips that minion.
      Ennemi e2 = ennemi_creer(k == 2 ? SQUELETTE_ARCHER : SQUELETTE, pos, pos);
      if (e2 != null) {
        // invoque lets brehus_reinitialiser remove summoned dead when the fight resets.
        e2.instance = true; e2.invoque = true;
        ennemi_fixer_niveau(e2, D.niveau_morts);
        // Only a boss definition with nom_morts renames and tints its dead. With null they keep
        // their species name.
        if (D.nom_morts != null) { ennemi_teinter(e2, D.teinte_morts); e2.nom_special = D.nom_morts; }
        // Minions start in aggro, facing the boss's heading.
        e2.etat = E_AGGRO; e2.cap = b.cap;
      }
    }
    C_son.son_jouer(SON_APPEL, b.pos, 1);
  }

  /// <summary>Le boss sort de sa torpeur et engage le combat.</summary>
  static void brehus_engager(Ennemi e) {
    // Only a living, dormant boss wakes.
    if (!J.ennemi_vivant(e) || e.etat != E_IDLE_HOSTILE) return;
    e.etat = E_AGGRO;
    // The first charge can come after 3.5 s, the first slab fall after 4 s once in phase 2, and
    // the first strike after 0.8 s.
    e.t_charge = 3.5f; e.t_dalles = 4; e.recharge = 0.8f;
    e.t_hors = 0; e.perdu = 0;
    C_hud.hud_annoncer(boss_de(e).eveil, 3.5f);
    C_son.son_jouer(SON_BOSS, e.pos, 1.2f);
  }

  /// <summary>Le boss retourne à son trône, les morts invoqués disparaissent.</summary>
  public static void brehus_reinitialiser() {
    for (int k = 0; k < ENNEMIS_MAX; k++) {
      Ennemi e = J.ennemis[k];
      if (!e.actif) continue;
      // Summoned dead are freed whatever their state.
      if (e.invoque) { e.actif = false; J.mo_liberer(e.mo); continue; }
      if (!J.est_boss(e.espece) || !J.ennemi_vivant(e)) continue;
      // Only living bosses are reset: full health, back to origin, dormant, phase 1, no summons
      // and facing PI.
      e.pv = e.pv_max; e.pos = e.origine; e.etat = E_IDLE_HOSTILE; e.phase_boss = 1; e.invocations = 0;
      e.charge = 0; e.coup = 0; e.t_hors = 0; e.perdu = 0; e.vitesse = 0; e.cap = J.PI;
    }
    // Pending slabs are cleared. Arrows in flight are left alone.
    J.raz(dalles);
  }

  static void maj_brehus(Ennemi e, float dt) {
    DefEspece S = ESP[e.espece];
    DefBoss D = boss_de(e);
    bool present = J.archer_vivant() && C_instance.en_instance;
    bool sous_voute = present && C_instance.instance_dans_crypte(J.archer.pos);
    v3 vers_j = J.sub3(J.archer.pos, e.pos); vers_j.y = 0;
    float dj = J.len3(vers_j);
    bool voit_j = present && C_instance.instance_vue_libre(J.add3(e.pos, J.V3(0, 1.8f, 0)), J.add3(J.archer.pos, J.V3(0, 1.4f, 0)));
    float vit = 0;
    v3 regard = vers_j;
    v3 cible = e.pos;
    if (e.etat == E_IDLE_HOSTILE) {
      e.vitesse = 0;
      // The boss wakes when the archer is under the vault, or visible within 16 m.
      if (sous_voute || (voit_j && dj < 16)) brehus_engager(e);  // le réveil
      // A boss still dormant only idles and shows its bar within 20 m.
      if (e.etat == E_IDLE_HOSTILE) { anim_bipede(e, dt); e.jauge_visible = dj < 20; return; }
    }
    // l'archer a quitté l'instance (ou est mort) : retour au trône après 3 s
    if (!present) { e.t_hors += dt; if (e.t_hors > 3) { brehus_reinitialiser(); C_hud.hud_annoncer(D.trone, 2.5f); return; } }
    else e.t_hors = 0;
    // l'archer hors de vue et loin pendant 15 s : le boss abandonne
    if (present && !voit_j && dj > 25) { e.perdu += dt; if (e.perdu > 15) { brehus_reinitialiser(); C_hud.hud_annoncer(D.perdu, 2.5f); return; } }
    else e.perdu = 0;

    // phases selon les points de vie restants
    float pv = e.pv / e.pv_max;
    // Thresholds as health fraction: under 0.65 phase 2 with the first summon, under 0.45 a second
    // summon, under 0.35 rage, under 0.15 a third. A drop from 0.7 to 0.3 in one frame triggers
    // phase 2, two summons and rage together.
    if (e.phase_boss == 1 && pv < 0.65f) { e.phase_boss = 2; invoquer(e); C_hud.hud_annoncer(D.appel, 2.5f); C_son.son_jouer(SON_BOSS, e.pos, 1.2f); }
    if (e.phase_boss == 2 && pv < 0.45f && e.invocations < 2) invoquer(e);
    if (e.phase_boss < 3 && pv < 0.35f) { e.phase_boss = 3; C_hud.hud_annoncer(D.rage, 2.5f); C_son.son_jouer(SON_BOSS, e.pos, 1.4f); }
    if (e.phase_boss == 3 && pv < 0.15f && e.invocations < 3) { invoquer(e); C_hud.hud_annoncer(D.derniers, 2.5f); }
    // Rage multiplies speed, charge and strike damage by 1.45 and shortens cooldowns by the same
    // factor.
    float mult = e.phase_boss == 3 ? 1.45f : 1f;  // en rage : plus vite et plus fort

    e.recharge -= dt;
    if (e.charge == 1) {  // prépare la charge
      e.t_charge_etat -= dt; vit = 0;
      // After 0.8 s of wind-up the boss locks its charge direction toward the archer, or straight
      // ahead if the archer stands on it.
      if (e.t_charge_etat <= 0) { e.charge = 2; e.t_charge_etat = 1.1f; e.charge_dir = dj > 0.1f ? J.norm3(vers_j) : J.V3(J.sinf_(e.cap), 0, J.cosf_(e.cap)); e.charge_touche = false; }
    } else if (e.charge == 2) {  // charge en ligne droite
      e.t_charge_etat -= dt;
      regard = e.charge_dir;
      // The charge runs at 13 m/s, 18.85 m/s in rage, for up to 1.1 s.
      v3 voulu = J.add3(e.pos, J.mul3(e.charge_dir, 13 * mult * dt));
      v3 p = collisions(e, voulu, S.rayon * e.echelle, false);
      // A wall is detected when collisions moved the wanted point by more than 5 cm. The charge
      // then stops.
      bool mur = J.len3(J.sub3(p, voulu)) > 0.05f;
      p.y = C_monde.hauteur(p.x, p.z);
      e.pos = p; e.vitesse = 13 * mult;
      // A charge hits at most once, within 1.8 m.
      if (!e.charge_touche && dj < 1.8f) { e.charge_touche = true; C_archer.archer_blesser(D.charge * mult * ennemi_mod_subis(e), e.pos); C_son.son_jouer(SON_DALLE, e.pos, 0.7f); }
      // The next charge waits 6 / mult seconds, about 4.1 s in rage.
      if (e.t_charge_etat <= 0 || mur) { e.charge = 0; e.t_charge = 6 / mult; e.recharge = 0.8f; }
      e.cap = J.lerp_angle(e.cap, J.atan2f_(regard.x, regard.z), J.minf(1, dt * 10)); anim_bipede(e, dt); e.jauge_visible = true; return;
    } else {
      e.t_charge -= dt;
      // A charge needs the archer visible and between 4 m and 26 m away. Otherwise the boss
      // strikes in reach or walks toward the archer.
      if (e.t_charge <= 0 && dj > 4 && dj < 26 && voit_j) { e.charge = 1; e.t_charge_etat = 0.8f; C_hud.hud_annoncer(D.prepare, 1.4f); C_son.son_jouer(SON_BOSS, e.pos, 1); }
      else if (dj < S.portee * e.echelle * 0.85f) {
        if (e.recharge <= 0 && e.coup <= 0) { e.coup = 1; e.recharge = 2.2f / mult; C_son.son_jouer(SON_FRAPPE, e.pos, 0.9f); }
      } else { cible = J.archer.pos; vit = S.course * mult; }
    }
    // Strike damage uses the same 0.55 crossing as maj_hostile, with 0.4 m of extra reach.
    if (e.coup > 0 && e.coup < 0.55f && e.coup + dt * 2.2f >= 0.55f && dj < S.portee * e.echelle + 0.4f)
      C_archer.archer_blesser(degats_de(e) * mult * ennemi_mod_subis(e), e.pos);

    // les dalles tombent du plafond autour de l'archer
    if (e.phase_boss >= 2) {
      e.t_dalles -= dt;
      if (e.t_dalles <= 0) {
        // A new wave every 5.5 / mult seconds, about 3.8 s in rage.
        e.t_dalles = 5.5f / mult;
        for (int k = 0; k < 4; k++) {
          v3 c = J.archer.pos;
          // The first slab lands on the archer. The other three fall 2.5–4.5 m away in random
          // directions.
          if (k != 0) { float a = hasard() * J.TAU, r2 = hasard_entre(2.5f, 4.5f); c = J.add3(c, J.V3(J.cosf_(a) * r2, 0, J.sinf_(a) * r2)); }
          // Spots inside walls are skipped. A full 12-slot pool drops the rest of the wave.
          if (C_instance.instance_solide(J.V3(c.x, 1, c.z))) continue;
          for (int i = 0; i < dalles.Length; i++) if (!dalles[i].actif) { dalles[i] = new Dalle(true, J.V3(c.x, 0, c.z), 0, false); break; }
        }
      }
    }

    v3 pas = J.V3(0, 0, 0);
    // The path step gets 0.1 m extra clearance over the boss's scaled radius. If the step is tiny,
    // the boss keeps facing the archer.
    if (vit > 0) { pas = J.sub3(C_instance.instance_chemin_r(e.pos, cible, S.rayon * e.echelle + 0.1f), e.pos); pas.y = 0; if (J.len3(pas) > 0.05f) regard = pas; }
    if (J.len3(regard) > 0.01f) { regard = J.norm3(regard); e.cap = J.lerp_angle(e.cap, J.atan2f_(regard.x, regard.z), J.minf(1, dt * 5 * mult)); }
    e.vitesse = J.lerpf(e.vitesse, J.len3(pas) > 0.05f ? vit : 0, J.minf(1, dt * 4));
    v3 d2 = J.V3(J.sinf_(e.cap), 0, J.cosf_(e.cap));
    v3 p2 = collisions(e, J.add3(e.pos, J.mul3(d2, e.vitesse * dt)), S.rayon * e.echelle, false);
    p2.y = C_monde.hauteur(p2.x, p2.z);
    e.pos = p2;
    anim_bipede(e, dt);
    // The torso leans forward only while the charge is winding up.
    J.N(e.mo, e.corps).rot.x = e.charge == 1 ? -0.25f : 0;  // le torse se ramasse avant l'élan
    e.jauge_visible = true;
  }

  static void maj_dalles(float dt) {
    for (int k = 0; k < dalles.Length; k++) {
      Dalle d = dalles[k]; if (!d.actif) continue;
      d.t += dt;
      // Damage is resolved once, DALLE_ALERTE seconds after spawn, within 1.8 m of the archer.
      if (!d.frappe && d.t >= DALLE_ALERTE) {
        d.frappe = true;
        C_son.son_jouer(SON_DALLE, d.pos, 1);
        if (!J.archer.mort && J.dist2d(J.archer.pos.x, J.archer.pos.z, d.pos.x, d.pos.z) < 1.8f) {
          // sans boss actif, le coup vaut 55
          float dmg = 55f;
          // With an active boss, its slab damage and level gap replace 55. With several, the last
          // one found counts.
          for (int i = 0; i < ENNEMIS_MAX; i++) if (J.ennemis[i].actif && J.est_boss(J.ennemis[i].espece)) dmg = boss_de(J.ennemis[i]).dalle * ennemi_mod_subis(J.ennemis[i]);
          C_archer.archer_blesser(dmg, J.add3(d.pos, J.V3(0.01f, 0, 0)));
          C_hud.hud_annoncer("Une dalle vous écrase !", 1.2f);
        }
      }
      // Slabs stay active 3 s after impact, until 4.7 s.
      if (d.t > 4.7f) d.actif = false;
    }
  }

  // --- mise à jour -----------------------------------------------------------
  public static void ennemis_maj(float dt) {
    for (int i = 0; i < ENNEMIS_MAX; i++) {
      Ennemi e = J.ennemis[i];
      if (!e.actif) continue;
      // Flash and glow timers run down even for enemies paused below.
      if (e.flash > 0) e.flash -= dt;
      if (e.eclat > 0) e.eclat -= dt;
      // Forest enemies at rest more than 240 m from the archer skip their update. Boars, allies,
      // dying and instance enemies always update.
      if (e.etat != E_DYING && !e.instance && !e.allie && e.espece != SANGLIER
          && (e.etat == E_IDLE || e.etat == E_WANDER || e.etat == E_IDLE_HOSTILE || e.etat == E_WANDER_HOSTILE)
          && J.dist2d(e.pos.x, e.pos.z, J.archer.pos.x, J.archer.pos.z) > 240) continue;  // au repos et loin de l'archer : en pause
      v3 ancien = e.pos;  // pour l'entrave
      if (e.etat == E_DYING) maj_mort(e, dt);
      else if (e.espece == SANGLIER) maj_sanglier(e, dt);
      else if (e.allie) maj_esprit(e, dt);
      else if (J.est_boss(e.espece)) maj_brehus(e, dt);
      else maj_hostile(e, dt);
      // The shake is layered on after the species update so it adds to this frame's pose.
      if (e.actif && e.etat != E_DYING) appliquer_secousse(e, dt);
      // entrave puts x and z back to where they were before the update and keeps the new ground
      // height. The timer only runs down while the enemy is alive.
      if (e.entrave > 0 && J.ennemi_vivant(e)) { e.entrave -= dt; e.pos.x = ancien.x; e.pos.z = ancien.z; }
      // l'ennemi ne se colle pas à l'archer
      if (J.ennemi_vivant(e) && !e.allie && J.archer_vivant() && J.dans_instance(J.archer.pos) == e.instance) {
        v3 sep = J.sub3(e.pos, J.archer.pos); sep.y = 0;
        float dd = J.len3(sep);
        if (dd < 0.95f && dd > 0.0001f) { e.pos = J.add3(e.pos, J.mul3(sep, (0.95f - dd) / dd)); if (!e.instance) e.pos.y = C_monde.hauteur(e.pos.x, e.pos.z); }
      }
    }
    // Arrows and slabs advance after every enemy has moved.
    maj_traits(dt);
    maj_dalles(dt);
  }

  /// <summary>Retire les ennemis de la forêt ou de l'instance, avec les traits et les dalles.</summary>
  public static void ennemis_vider(bool instance) {
    for (int i = 0; i < ENNEMIS_MAX; i++) {
      Ennemi e = J.ennemis[i];
      // Only enemies in the chosen world are freed. The arrow and slab pools are cleared entirely.
      if (e.actif && e.instance == instance) { e.actif = false; J.mo_liberer(e.mo); }
    }
    J.raz(traits);
    J.raz(dalles);
  }

  // --- dessin ------------------------------------------------------------------
  static void preparer_maillages() {
    // Built on the first draw only.
    if (m_trait != null) return;
    Construction fleche = new Construction();
    Construction part = J.c_cylindre(0.011f, 0.011f, 0.75f, 5, true);
    // The 0.75 m shaft is offset 0.375 so it spans 0 to 0.75. The head sits at 0.79 and the
    // fletching near the base, with colours baked per part before the temporary parts are freed.
    J.c_ajouter(fleche, part, J.m4_translation(J.V3(0, 0.375f, 0)), J.RVB(0.5f, 0.45f, 0.38f));
    J.c_liberer(part);
    part = J.c_cylindre(0, 0.028f, 0.08f, 5, true);
    J.c_ajouter(fleche, part, J.m4_translation(J.V3(0, 0.79f, 0)), J.RVB(0.3f, 0.3f, 0.32f));
    J.c_liberer(part);
    part = J.c_boite(J.V3(0.004f, 0.12f, 0.05f));
    J.c_ajouter(fleche, part, J.m4_translation(J.V3(0, 0.07f, 0)), J.RVB(0.2f, 0.2f, 0.22f));
    J.c_liberer(part);
    m_trait = J.envoyer(fleche);
    mt_trait = J.mat_uni(J.RVB(1, 1, 1));
    m_anneau = J.envoyer(J.c_cylindre(1.8f, 1.8f, 0.02f, 32, true));
    Materiau ma = J.mat_simple(J.RVB(0.9f, 0.1f, 0.05f));
    ma.sans_eclairage = true;
    // The ring is translucent, unlit and casts no shadow. Its alpha is overwritten each frame
    // while drawing.
    ma.alpha = 0.45f;
    ma.sans_ombre_portee = true;
    ma.emission = J.RVB(0.6f, 0.05f, 0.02f);
    mt_anneau = J.nouveau_mat(ma);
    m_dalle = J.envoyer(J.c_boite(J.V3(2.2f, 0.45f, 2.2f)));
    mt_dalle = J.mat_tache(J.RVB(0.42f, 0.4f, 0.38f), 3f, 0.4f, true);
  }

  public static void ennemis_dessiner() {
    preparer_maillages();
    for (int i = 0; i < ENNEMIS_MAX; i++) {
      Ennemi e = J.ennemis[i];
      if (!e.actif || e.instance != C_instance.en_instance) continue;
      // Draw distance from the camera is 60 m inside instances and 230 m in the forest.
      if (J.dist2d(e.pos.x, e.pos.z, J.scene.cam_pos.x, J.scene.cam_pos.z) > (C_instance.en_instance ? 60 : 230)) continue;
      J.mo_calculer(e.mo, ennemi_repere(e));
      Gabarit g = gab[e.espece];
      // The glow material takes precedence over the red flash. Only parts using the species skin
      // are swapped.
      J.mo_dessiner(e.mo, e.flash > 0 || e.eclat > 0 ? g.peau : null, e.eclat > 0 ? g.peau_eclat : g.peau_flash);
    }
    for (int k = 0; k < traits.Length; k++) {
      if (!traits[k].actif) continue;
      // The arrow model is drawn 0.4 m back along its velocity and aligned with it, so the drawn
      // arrow trails its hit point.
      J.dessiner(m_trait, mt_trait, J.m4_mul(J.m4_translation(J.sub3(traits[k].pos, J.mul3(J.norm3(traits[k].vel), 0.4f))), J.m4_aligner_y(traits[k].vel)), J.RVB(1, 1, 1));
    }
    for (int k = 0; k < dalles.Length; k++) {
      Dalle d = dalles[k];
      if (!d.actif) continue;
      if (d.t < DALLE_ALERTE) {  // l'anneau d'alerte se resserre en clignotant
        // The ring shrinks from full size to 0.65 over the warning time and pulses at 18 rad/s.
        float ech = 1 - d.t / DALLE_ALERTE * 0.35f;
        float pulse = 0.7f + 0.3f * J.sinf_(d.t * 18);
        mt_anneau.alpha = 0.3f + 0.25f * pulse;
        J.dessiner(m_anneau, mt_anneau, J.m4_trs(J.add3(d.pos, J.V3(0, 0.03f, 0)), J.V3(0, 0, 0), J.V3(ech, 1, ech)), J.RVB(1, 1, 1));
      }
      // chute goes from 0 to 1 over the last 0.3 s before impact. The slab drops from 4.3 m to 0.2
      // m on a squared curve, with a fixed tilt per slot index.
      float chute = J.clampf((d.t - (DALLE_ALERTE - 0.3f)) / 0.3f, 0, 1);
      if (chute > 0) {
        float y = J.lerpf(4.3f, 0.2f, chute * chute);
        J.dessiner(m_dalle, mt_dalle, J.m4_trs(J.V3(d.pos.x, y, d.pos.z), J.V3(0.1f * k, k * 0.7f, 0.05f), J.V3(1, 1, 1)), J.RVB(1, 1, 1));
      }
    }
  }

  /// <summary>Jauges et noms au-dessus des ennemis, cadre de la cible et barre du boss.</summary>
  public static void ennemis_etiquettes() {
    Ennemi boss = null;
    for (int i = 0; i < ENNEMIS_MAX; i++) {
      Ennemi e = J.ennemis[i];
      if (!e.actif || e.instance != C_instance.en_instance) continue;
      // Lootable corpses within 40 m of the archer show a bobbing marker. Adding the slot index
      // keeps neighbouring markers out of step.
      if (J.ennemi_a_butin(e) && J.dist2d(e.pos.x, e.pos.z, J.archer.pos.x, J.archer.pos.z) < 40) {
        float ph = (float)J.temps_jeu * 3 + i;
        C_hud.etiquette_monde(J.add3(e.pos, J.V3(0, 0.75f + 0.05f * J.sinf_(ph), 0)), "◆", 0.2f, J.C4(1, 0.85f, 0.3f, 0.65f + 0.35f * J.sinf_(ph * 1.7f)), 0);
      }
      // The last aggro boss found gets the large bar below.
      if (J.est_boss(e.espece) && J.ennemi_vivant(e) && e.etat == E_AGGRO) boss = e;
      if (e.allie && J.ennemi_vivant(e)) {
        // The remaining time is rounded up, so 0.2 s shows as 1.
        C_hud.etiquette_monde(J.add3(e.pos, J.V3(0, ESP[e.espece].haut + 0.1f, 0)), J.fmt("Esprit du loup  ·  %d s", new object[] { (int)(e.minuterie + 0.99f) }), 0.15f, J.C4(0.5f, 1, 0.8f, 0.9f), 0);
      } else if (J.ennemi_vivant(e) && e.jauge_visible) {
        // The label height scales with echelle. Zero is treated as 1.
        float haut = ESP[e.espece].haut * (e.echelle > 0 ? e.echelle : 1);
        v3 p = J.add3(e.pos, J.V3(0, haut, 0));
        C_hud.jauge_monde(p, e.pv / e.pv_max, e.elite || J.est_boss(e.espece) ? 1.1f : 0.8f);
        Coul4 coul = couleur_niveau(e.niveau);
        string rang = e.elite ? "  Élite" : J.est_boss(e.espece) ? "  Boss" : "";
        // Elites and bosses get a two-line label with rank and a larger bar. Health is rounded up,
        // so a living enemy never shows 0.
        if (e.elite || J.est_boss(e.espece))
          C_hud.etiquette_monde(J.add3(p, J.V3(0, 0.15f, 0)), J.fmt("%s%s  niv. %d%s\n%d / %d", new object[] { e.chef != 0 ? CHEFS[e.chef].titre : ennemi_nom(e), "", e.niveau, rang, (int)(e.pv + 0.999f), (int)e.pv_max }), 0.17f, coul, 1);
        else
          C_hud.etiquette_monde(J.add3(p, J.V3(0, 0.13f, 0)), J.fmt("%s  niv. %d   %d / %d", new object[] { ennemi_nom(e), e.niveau, (int)(e.pv + 0.999f), (int)e.pv_max }), 0.16f, coul, 0);
      }
    }
    // cadre de la cible de l'archer
    Ennemi c = C_archer.ennemi_cible;
    // The target frame is skipped for bosses, which have their own bar. It fades in with cible_t
    // over 0.5 s.
    if (c != null && C_archer.cible_t > 0 && c.actif && c.instance == C_instance.en_instance && !object.ReferenceEquals(c, boss) && !J.est_boss(c.espece)) {
      // Layout is scaled by screen height over 1080, so the frame keeps its proportions at any
      // resolution.
      float u = J.plat.hauteur / 1080f;
      float w = 330 * u, h = 16 * u;
      float x = (J.plat.largeur - w) / 2, y = 44 * u;
      float al = J.minf(1, C_archer.cible_t * 2);
      bool abattu = !J.ennemi_vivant(c);
      Coul4 coul = couleur_niveau(c.niveau);
      coul.a = al;
      J.ui_cadre(x - 10 * u, y - 30 * u, w + 20 * u, h + 40 * u, J.C4(0.04f, 0.035f, 0.03f, 0.82f * al), c.elite ? J.C4(0.85f, 0.66f, 0.2f, 0.9f * al) : J.C4(0.45f, 0.4f, 0.32f, 0.8f * al), J.maxf(1, 2 * u));
      J.ui_texte_centre(J.plat.largeur / 2f, y - 25 * u, J.fmt("%s  ·  niv. %d%s", new object[] { c.chef != 0 ? CHEFS[c.chef].titre : ennemi_nom(c), c.niveau, c.elite ? "  ·  Élite" : "" }), 16 * u, coul, 1);
      J.ui_rect(x, y, w, h, J.C4(0.1f, 0.03f, 0.02f, al));
      float f = abattu ? 0 : J.clampf(c.pv / c.pv_max, 0, 1);
      // The fill turns orange below 35% health. A thin light strip across the top gives the bar a
      // sheen.
      J.ui_rect(x, y, w * f, h, f > 0.35f ? J.C4(0.72f, 0.14f, 0.08f, al) : J.C4(0.95f, 0.3f, 0.06f, al));
      J.ui_rect(x, y, w * f, h * 0.35f, J.C4(1, 1, 1, 0.12f * al));
      J.ui_texte_centre(J.plat.largeur / 2f, y + 1 * u, abattu ? "abattu" : J.fmt("%d / %d", new object[] { (int)(c.pv + 0.999f), (int)c.pv_max }), 13 * u, J.C4(1, 0.95f, 0.85f, al), 0);
    }
    // barre du boss, avec les seuils d'invocation
    if (boss != null) {
      float u = J.plat.hauteur / 1080f;
      float w = 560 * u, h = 22 * u;
      float x = (J.plat.largeur - w) / 2, y = 70 * u;
      J.ui_cadre(x - 10 * u, y - 34 * u, w + 20 * u, h + 46 * u, J.C4(0.05f, 0.03f, 0.03f, 0.85f), J.C4(0.7f, 0.15f, 0.1f, 0.9f), J.maxf(1, 2 * u));
      J.ui_texte_centre(J.plat.largeur / 2f, y - 29 * u, J.fmt("%s  ·  niv. %d%s", new object[] { ennemi_nom(boss), boss.niveau, boss.phase_boss == 3 ? "  ·  en rage" : "" }), 18 * u, J.C4(1, 0.4f, 0.3f, 1), 1);
      J.ui_rect(x, y, w, h, J.C4(0.08f, 0.02f, 0.02f, 1));
      J.ui_rect(x, y, w * J.clampf(boss.pv / boss.pv_max, 0, 1), h, boss.phase_boss == 3 ? J.C4(0.95f, 0.15f, 0.05f, 1) : J.C4(0.7f, 0.12f, 0.08f, 1));
      // Two thin marks at 60% and 30% of the bar's width.
      J.ui_rect(x + w * 0.6f, y, J.maxf(1, u), h, J.C4(1, 1, 1, 0.4f));
      J.ui_rect(x + w * 0.3f, y, J.maxf(1, u), h, J.C4(1, 1, 1, 0.4f));
      J.ui_texte_centre(J.plat.largeur / 2f, y + 2 * u, J.fmt("%d / %d", new object[] { (int)(boss.pv + 0.999f), (int)boss.pv_max }), 15 * u, J.PARCHEMIN, 0);
    }
  }

  // --- données -------------------------------------------------------------------
  static uint graine_globale = 12345u;
  /// <summary>
  /// Counter copied into each new enemy by ennemi_creer and then increased.
  /// </summary>
  static int generation = 1;
  /// <summary>
  /// One template per species constant, 0 to 11. The ACCOLON slot ends up holding the CHEVALIER
  /// template object.
  /// </summary>
  static Gabarit[] gab = J.nouveaux<Gabarit>(12);

  /// <summary>
  /// Fields in order: name, min and max level, quadruped, health and damage coefficients, walk and
  /// run speed, reach, aggro radius, leash, collision radius, label height, strike recharge, head
  /// centre and radius, body ellipsoid centre and radii, cry and death sounds, family. The health
  /// coefficient is 0 where ennemi_fixer_niveau sets health directly.
  /// </summary>
  static readonly DefEspece[] ESP = J.designes<DefEspece>(new (int, DefEspece)[] {
    (SANGLIER, new DefEspece("Sanglier", 2, 2, true, 0f, 14f, 1.5f, 7.8f, 1.3f, 0f, 40f, 0.55f, 1.35f, 1.3f, J.V3(0, 0.56f, 0.78f), 0.22f, J.V3(0, 0.64f, 0), J.V3(0.3f, 0.36f, 0.66f), 9, 9, 0)),
    (GOBELIN, new DefEspece("Gobelin", 3, 3, false, 0f, 8f, 1.4f, 5f, 1.7f, 15f, 45f, 0.45f, 1.6f, 1.4f, J.V3(0, 1.07f, 0.12f), 0.2f, J.V3(0, 0.72f, 0.03f), J.V3(0.27f, 0.42f, 0.24f), 10, 11, 1)),
    (LOUP_GRIS, new DefEspece("Loup gris", 6, 7, true, 75f, 7f, 1.7f, 7f, 1.7f, 14f, 48f, 0.5f, 1.25f, 1.2f, J.V3(0, 0.74f, 0.7f), 0.2f, J.V3(0, 0.64f, 0), J.V3(0.22f, 0.27f, 0.62f), SON_LOUP, 18, 2)),
    (BRIGAND, new DefEspece("Brigand du Val", 7, 9, false, 85f, 8f, 1.4f, 5.4f, 1.9f, 15f, 45f, 0.45f, 2.2f, 1.5f, J.V3(0, 1.86f, 0.03f), 0.16f, J.V3(0, 1.25f, 0), J.V3(0.27f, 0.64f, 0.22f), 19, 20, 3)),
    (SQUELETTE, new DefEspece("Squelette guerrier", 9, 10, false, 95f, 6f, 1.3f, 4.6f, 1.9f, 11f, 32f, 0.42f, 2.1f, 1.5f, J.V3(0, 1.67f, 0.03f), 0.17f, J.V3(0, 1.15f, 0), J.V3(0.25f, 0.6f, 0.2f), 21, 22, FAM_MORTS)),
    (SQUELETTE_ARCHER, new DefEspece("Squelette archer", 9, 10, false, 75f, 6f, 1.3f, 4.2f, 17f, 14f, 32f, 0.42f, 2.1f, 2.4f, J.V3(0, 1.67f, 0.03f), 0.17f, J.V3(0, 1.15f, 0), J.V3(0.25f, 0.6f, 0.2f), 21, 22, FAM_MORTS)),
    (GARDIEN_OS, new DefEspece("Gardien d'os", 10, 10, false, 130f, 8f, 1.2f, 4f, 2f, 11f, 32f, 0.5f, 2.25f, 1.8f, J.V3(0, 1.67f, 0.03f), 0.18f, J.V3(0, 1.15f, 0), J.V3(0.28f, 0.6f, 0.22f), 21, 22, FAM_MORTS)),
    (ESPRIT_LOUP, new DefEspece("Esprit du loup", 1, 1, true, 75f, 7f, 1.7f, 7.6f, 1.7f, 0f, 0f, 0.5f, 1.25f, 1.2f, J.V3(0, 0.74f, 0.7f), 0.2f, J.V3(0, 0.64f, 0), J.V3(0.22f, 0.27f, 0.62f), SON_LOUP, 18, 9)),
    (OURS, new DefEspece("Ours des Gastes", 11, 13, true, 118f, 9f, 1.4f, 6.6f, 2.1f, 12f, 40f, 0.8f, 1.85f, 1.6f, J.V3(0, 1.16f, 1f), 0.28f, J.V3(0, 0.98f, 0), J.V3(0.5f, 0.55f, 1f), 30, 30, 5)),
    (CHEVALIER, new DefEspece("Chevalier félon", 15, 17, false, 108f, 8f, 1.4f, 5.2f, 2f, 15f, 42f, 0.5f, 2.25f, 1.5f, J.V3(0, 1.86f, 0.03f), 0.17f, J.V3(0, 1.25f, 0), J.V3(0.3f, 0.64f, 0.24f), 19, 20, 6)),
    (BREHUS, new DefEspece("Bréhus sans Pitié", 10, 10, false, 0f, 50f, 1.6f, 6.2f, 3f, 0f, 0f, 0.75f, 2.35f, 2.2f, J.V3(0, 1.67f, 0.03f), 0.18f, J.V3(0, 1.15f, 0), J.V3(0.3f, 0.62f, 0.24f), SON_BOSS, 22, FAM_MORTS)),
    (ACCOLON, new DefEspece("Accolon de Gaule", 30, 30, false, 0f, 0f, 1.6f, 6.4f, 3f, 0f, 0f, 0.6f, 2.35f, 2f, J.V3(0, 1.86f, 0.03f), 0.17f, J.V3(0, 1.25f, 0), J.V3(0.3f, 0.64f, 0.24f), SON_BOSS, 20, 7)),
  });

  /// <summary>
  /// Indexed by boss_de: 0 for BREHUS, 1 for ACCOLON. Fields: health, strike damage, charge damage,
  /// slab damage, level of the summoned dead, their tint and name, then HUD messages for waking,
  /// summoning, rage, charge, return, losing track and final summons.
  /// </summary>
  static readonly DefBoss[] BOSS = new DefBoss[] {
    new DefBoss(BREHUS_PV, 62f, 80f, 55f, 10, J.RVB(1f, 1f, 1f), null,
      "Bréhus sans Pitié : « Qui ose troubler mon repos ? »", "Bréhus appelle ses morts !", "Bréhus entre dans une rage noire !",
      "Bréhus se prépare à charger !", "Bréhus retourne à son trône…", "Bréhus a perdu votre trace et retourne à son trône…",
      "Bréhus arrache ses derniers morts à la terre !"),
    new DefBoss(14000f, 190f, 260f, 170f, 28, J.RVB(0.5f, 0.72f, 0.66f), "Noyé du Sanctuaire",
      "Accolon de Gaule : « Morgane m'a promis le trône de Logres. Ce n'est pas toi qui me le prendras ! »", "Accolon appelle les noyés du lac !",
      "Accolon lève la fausse Excalibur, fou de rage !", "Accolon se prépare à charger !", "Accolon retourne garder le Sanctuaire…",
      "Accolon a perdu votre trace et retourne garder le Sanctuaire…", "Les eaux du Sanctuaire rendent leurs derniers morts !"),
  };

  /// <summary>
  /// Hip positions, front +x, front −x, rear +x, rear −x. anim_quadrupede and the claw loop rely on
  /// this order.
  /// </summary>
  static readonly v3[] gabarit_sanglier_pp = { J.V3(0.15f, 0.48f, 0.33f), J.V3(-0.15f, 0.48f, 0.33f), J.V3(0.16f, 0.5f, -0.38f), J.V3(-0.16f, 0.5f, -0.38f) };
  static readonly v3[] gabarit_loup_pp = { J.V3(0.12f, 0.6f, 0.36f), J.V3(-0.12f, 0.6f, 0.36f), J.V3(0.12f, 0.62f, -0.42f), J.V3(-0.12f, 0.62f, -0.42f) };
  static float gabarit_brigand_CUISSE = 0f;
  static float gabarit_brigand_MOLLET = 1f;
  static float gabarit_brigand_HOMME = 0f;
  static Visage gabarit_brigand_v = new Visage();
  static readonly v3[] gabarit_ours_pp = { J.V3(0.27f, 0.86f, 0.55f), J.V3(-0.27f, 0.86f, 0.55f), J.V3(0.28f, 0.88f, -0.6f), J.V3(-0.28f, 0.88f, -0.6f) };
  /// <summary>
  /// Node indices into the knight template, -1 until gabarit_chevalier runs. Since ACCOLON shares
  /// that template, they apply to its copies too.
  /// </summary>
  static int chev_arme = -1;
  static int chev_ecu = -1;
  static int chev_heaume = -1;
  static int chev_tabard = -1;
  static float gabarit_chevalier_CUISSE = 0f;
  static float gabarit_chevalier_HOMME = 0f;
  static Visage gabarit_chevalier_v = new Visage();
  /// <summary>
  /// Five bow points, curving back at both tips, joined in pairs by the bow's segments.
  /// </summary>
  static readonly v3[] gabarit_squelette_p = { J.V3(0, 0.15f, -0.56f), J.V3(0, 0.06f, -0.3f), J.V3(0, 0, 0), J.V3(0, 0.06f, 0.3f), J.V3(0, 0.15f, 0.56f) };

  /// <summary>
  /// Indexed by chief number from 1 to 39. Fields: short name, displayed title, species, level,
  /// scale, health (fixed for chief 1, a multiplier otherwise), damage (fixed for chief 1, a
  /// multiplier otherwise) and XP.
  /// </summary>
  static readonly DefChef[] CHEFS = J.designes<DefChef>(new (int, DefChef)[] {
    (1, new DefChef("Grognard", "Grognard, chef des pillards", GOBELIN, 6, 1.4f, 560f, 19.2f, 260)),
    (2, new DefChef("Gueule-Grise", "Gueule-Grise, loup alpha", LOUP_GRIS, 8, 1.35f, 3.5f, 2.2f, 520)),
    (3, new DefChef("Gaudin le Rouge", "Gaudin le Rouge, chef des brigands", BRIGAND, 10, 1.2f, 3.5f, 2f, 760)),
    (4, new DefChef("Ossian", "Ossian, capitaine des os", SQUELETTE, 10, 1.3f, 3.2f, 2f, 900)),
    (5, new DefChef("Le Chevalier Vert", "Le Chevalier Vert, gardien de la Chapelle", CHEVALIER, 19, 1.32f, 4.2f, 2f, 1600)),
    (6, new DefChef("Crocs-Noirs", "Crocs-Noirs, chef du ravin", GOBELIN, 5, 1.35f, 3f, 1.8f, 230)),
    (7, new DefChef("Sire Brian des Îles", "Sire Brian des Îles, capitaine de la Lune noire", CHEVALIER, 10, 1.15f, 3.6f, 1.7f, 950)),
    (8, new DefChef("Le roi Rion", "Le roi Rion, le mort couronné", SQUELETTE, 20, 1.4f, 4f, 2f, 1300)),
    (9, new DefChef("Blanchecrins", "Blanchecrins, le loup blanc de la Gaste", LOUP_GRIS, 20, 1.55f, 4f, 2.1f, 1300)),
    (10, new DefChef("Malduit l'Écorcheur", "Malduit l'Écorcheur, chef des écorcheurs", BRIGAND, 13, 1.2f, 3.5f, 2f, 1100)),
    (11, new DefChef("Cerdic le Saxon", "Cerdic le Saxon, chef de guerre", BRIGAND, 15, 1.3f, 3.8f, 2.1f, 1250)),
    (12, new DefChef("Le prieur maudit", "Le prieur maudit de Saint-Aaron", SQUELETTE, 16, 1.3f, 3.6f, 2f, 1300)),
    (13, new DefChef("Sire Ontzlake", "Sire Ontzlake, messager d'Accolon", CHEVALIER, 19, 1.15f, 3.8f, 1.9f, 1500)),
    (14, new DefChef("Brumegueule", "Brumegueule, le loup des brumes", LOUP_GRIS, 24, 1.5f, 4f, 2.1f, 1900)),
    (15, new DefChef("Sire Damas", "Sire Damas, gardien des jardins de Morgane", CHEVALIER, 28, 1.2f, 4.2f, 2f, 2300)),
    (16, new DefChef("Sire Guinas", "Sire Guinas, capitaine de la frontière", BRIGAND, 33, 1.25f, 4.2f, 2.1f, 2600)),
    (17, new DefChef("Grimbert", "Grimbert le contremaître", GOBELIN, 34, 1.5f, 4.4f, 2.2f, 2700)),
    (18, new DefChef("Croc-de-Givre", "Croc-de-Givre, le loup des cimes", LOUP_GRIS, 35, 1.6f, 4.4f, 2.2f, 2800)),
    (19, new DefChef("Le Passeur noyé", "Le Passeur noyé du Pont sous l'Eau", SQUELETTE, 37, 1.35f, 4.6f, 2.2f, 3000)),
    (20, new DefChef("Le Gardien de l'Épée", "Le Gardien du Pont de l'Épée", GARDIEN_OS, 38, 1.4f, 4.8f, 2.2f, 3200)),
    (21, new DefChef("Méléagant", "Méléagant, fils de Bademagu", CHEVALIER, 40, 1.25f, 6.5f, 2.4f, 4200)),
    (22, new DefChef("Gueule-de-Lande", "Gueule-de-Lande, le loup des landes", LOUP_GRIS, 43, 1.6f, 4.6f, 2.2f, 4400)),
    (23, new DefChef("Hengist le Rouge", "Hengist le Rouge, roi des pirates", BRIGAND, 45, 1.3f, 4.8f, 2.3f, 4700)),
    (24, new DefChef("Le Veilleur", "Le Veilleur du cromlech", GARDIEN_OS, 46, 1.45f, 5f, 2.3f, 4900)),
    (25, new DefChef("L'Ours-Roi", "L'Ours-Roi d'Estregales", OURS, 47, 1.45f, 5.2f, 2.3f, 5100)),
    (26, new DefChef("Carados", "Carados le géant", CHEVALIER, 48, 1.7f, 5.6f, 2.4f, 5400)),
    (27, new DefChef("Sire Tarquin", "Sire Tarquin, geôlier des reines", CHEVALIER, 50, 1.3f, 7f, 2.5f, 6500)),
    (28, new DefChef("Faim-Grise", "Faim-Grise, le loup de la Gaste", LOUP_GRIS, 53, 1.65f, 5.4f, 2.3f, 6800)),
    (29, new DefChef("Brise-Chêne", "Brise-Chêne, l'ours de la Forêt Périlleuse", OURS, 54, 1.55f, 5.6f, 2.4f, 7000)),
    (30, new DefChef("Sire Hernox", "Sire Hernox, l'aîné des sept frères", CHEVALIER, 55, 1.3f, 5.8f, 2.4f, 7300)),
    (31, new DefChef("L'Abbé noir", "L'Abbé noir de la Chapelle Périlleuse", SQUELETTE, 57, 1.35f, 6f, 2.4f, 7700)),
    (32, new DefChef("Le Gardien de la Lance", "Le Gardien de la Lance", GARDIEN_OS, 58, 1.5f, 6.2f, 2.4f, 8000)),
    (33, new DefChef("Le roi Claudas", "Le roi Claudas de la Terre Déserte", CHEVALIER, 60, 1.3f, 8f, 2.6f, 9500)),
    (34, new DefChef("Gueule-Blanche", "Gueule-Blanche, le loup des falaises", LOUP_GRIS, 63, 1.65f, 6.6f, 2.4f, 10000)),
    (35, new DefChef("Cynric", "Cynric, roi des Saxons", BRIGAND, 65, 1.35f, 6.9f, 2.5f, 10600)),
    (36, new DefChef("Le Noyé de la grève", "Le Noyé de la grève", SQUELETTE, 65, 1.4f, 6.9f, 2.5f, 10600)),
    (37, new DefChef("Le Chevalier aux armes noires", "Le Chevalier aux armes noires", CHEVALIER, 67, 1.3f, 7.2f, 2.6f, 11200)),
    (38, new DefChef("Sire Arrant le Félon", "Sire Arrant le Félon, capitaine du siège", CHEVALIER, 68, 1.3f, 7.5f, 2.6f, 11600)),
    (39, new DefChef("Melehan", "Melehan, fils de Mordred", CHEVALIER, 70, 1.32f, 9f, 2.8f, 12500)),
  });

  /// <summary>
  /// Base hock phase per leg. Front legs 0 and 1 are opposite, rear legs 2 and 3 mirror them.
  /// </summary>
  static readonly float[] anim_quadrupede_dephasage = { 0, J.PI, J.PI, 0 };
  /// <summary>
  /// 16 arrow slots, so at most 16 enemy arrows fly at once.
  /// </summary>
  static Trait[] traits = J.nouveaux<Trait>(16);
  /// <summary>
  /// 12 slab slots, so at most three full waves of four can be pending at once.
  /// </summary>
  static Dalle[] dalles = J.nouveaux<Dalle>(12);

  // --- types ---------------------------------------------------------------------
  public class Gabarit {
    /// <summary>
    /// Model shared by every enemy of the species. ennemi_creer only reads it, through J.mo_copier.
    /// </summary>
    public Modele mo = new Modele();
    /// <summary>
    /// The material that hit flashes replace, with its red and golden copies.
    /// </summary>
    public Materiau peau;
    public Materiau peau_flash;
    public Materiau peau_eclat;
    /// <summary>
    /// Node indices into mo. Knees, elbows and hocks are -1 when absent.
    /// </summary>
    public int corps;
    public int tete;
    public int[] pattes = new int[4];
    public int queue;
    public int jambe_g;
    public int jambe_d;
    public int bras_g;
    public int bras_d;
    public int reaction;
    public int genou_g;
    public int genou_d;
    public int coude_g;
    public int coude_d;
    public int[] jarrets = new int[4];
    /// <summary>
    /// Lets a Gabarit reference stand in a condition as a null test.
    /// </summary>
    public static implicit operator bool(Gabarit x) { return x != null; }
    public Gabarit() { }
    public Gabarit(Modele p_mo = null, Materiau p_peau = null, Materiau p_peau_flash = null, Materiau p_peau_eclat = null, int p_corps = 0, int p_tete = 0,
        int[] p_pattes = null, int p_queue = 0, int p_jambe_g = 0, int p_jambe_d = 0, int p_bras_g = 0, int p_bras_d = 0, int p_reaction = 0,
        int p_genou_g = 0, int p_genou_d = 0, int p_coude_g = 0, int p_coude_d = 0, int[] p_jarrets = null) {
      if (p_mo != null) mo = p_mo;
      if (p_peau != null) peau = p_peau;
      if (p_peau_flash != null) peau_flash = p_peau_flash;
      if (p_peau_eclat != null) peau_eclat = p_peau_eclat;
      corps = p_corps;
      tete = p_tete;
      // Copies at most four entries, so a longer array is cut short and a shorter one leaves the
      // rest unchanged.
      if (p_pattes != null) System.Array.Copy(p_pattes, pattes, System.Math.Min(p_pattes.Length, pattes.Length));
      queue = p_queue;
      jambe_g = p_jambe_g;
      jambe_d = p_jambe_d;
      bras_g = p_bras_g;
      bras_d = p_bras_d;
      reaction = p_reaction;
      genou_g = p_genou_g;
      genou_d = p_genou_d;
      coude_g = p_coude_g;
      coude_d = p_coude_d;
      if (p_jarrets != null) System.Array.Copy(p_jarrets, jarrets, System.Math.Min(p_jarrets.Length, jarrets.Length));
    }
    /// <summary>
    /// Shallow copy: the model, materials and index arrays stay shared with the original.
    /// </summary>
    public Gabarit Clone() { return (Gabarit)MemberwiseClone(); }
  }

  /// <summary>
  /// Static data for one species, filled through the positional constructor in ESP.
  /// </summary>
  public class DefEspece {
    public string nom;
    public int niv_min;
    public int niv_max;
    public bool quadrupede;
    public float pv_k;
    public float degats_k;
    public float marche;
    public float course;
    public float portee;
    public float aggro;
    public float laisse;
    public float rayon;
    public float haut;
    public float recharge;
    public v3 tete;
    public float tete_r;
    public v3 corps_c;
    public v3 corps_r;
    public int son_cri;
    public int son_mort;
    public int famille;
    public static implicit operator bool(DefEspece x) { return x != null; }
    public DefEspece() { }
    public DefEspece(string p_nom = null, int p_niv_min = 0, int p_niv_max = 0, bool p_quadrupede = false, float p_pv_k = 0f, float p_degats_k = 0f,
        float p_marche = 0f, float p_course = 0f, float p_portee = 0f, float p_aggro = 0f, float p_laisse = 0f, float p_rayon = 0f, float p_haut = 0f,
        float p_recharge = 0f, v3 p_tete = default, float p_tete_r = 0f, v3 p_corps_c = default, v3 p_corps_r = default, int p_son_cri = 0,
        int p_son_mort = 0, int p_famille = 0) {
      if (p_nom != null) nom = p_nom;
      niv_min = p_niv_min;
      niv_max = p_niv_max;
      quadrupede = p_quadrupede;
      pv_k = p_pv_k;
      degats_k = p_degats_k;
      marche = p_marche;
      course = p_course;
      portee = p_portee;
      aggro = p_aggro;
      laisse = p_laisse;
      rayon = p_rayon;
      haut = p_haut;
      recharge = p_recharge;
      tete = p_tete;
      tete_r = p_tete_r;
      corps_c = p_corps_c;
      corps_r = p_corps_r;
      son_cri = p_son_cri;
      son_mort = p_son_mort;
      famille = p_famille;
    }
    public DefEspece Clone() { return (DefEspece)MemberwiseClone(); }
  }

  /// <summary>
  /// Static data for one crypte boss, read through boss_de.
  /// </summary>
  public class DefBoss {
    public float pv;
    public float degats;
    public float charge;
    public float dalle;
    public int niveau_morts;
    public v3 teinte_morts;
    public string nom_morts;
    public string eveil;
    public string appel;
    public string rage;
    public string prepare;
    public string trone;
    public string perdu;
    public string derniers;
    public static implicit operator bool(DefBoss x) { return x != null; }
    public DefBoss() { }
    public DefBoss(float p_pv = 0f, float p_degats = 0f, float p_charge = 0f, float p_dalle = 0f, int p_niveau_morts = 0, v3 p_teinte_morts = default,
        string p_nom_morts = null, string p_eveil = null, string p_appel = null, string p_rage = null, string p_prepare = null, string p_trone = null,
        string p_perdu = null, string p_derniers = null) {
      pv = p_pv;
      degats = p_degats;
      charge = p_charge;
      dalle = p_dalle;
      niveau_morts = p_niveau_morts;
      teinte_morts = p_teinte_morts;
      if (p_nom_morts != null) nom_morts = p_nom_morts;
      if (p_eveil != null) eveil = p_eveil;
      if (p_appel != null) appel = p_appel;
      if (p_rage != null) rage = p_rage;
      if (p_prepare != null) prepare = p_prepare;
      if (p_trone != null) trone = p_trone;
      if (p_perdu != null) perdu = p_perdu;
      if (p_derniers != null) derniers = p_derniers;
    }
    public DefBoss Clone() { return (DefBoss)MemberwiseClone(); }
  }

  /// <summary>
  /// Static data for one named chief, read by CHEFS index.
  /// </summary>
  public class DefChef {
    public string nom;
    public string titre;
    public int espece;
    public int niveau;
    public float echelle;
    public float pv;
    public float degats;
    public int xp;
    public static implicit operator bool(DefChef x) { return x != null; }
    public DefChef() { }
    public DefChef(string p_nom = null, string p_titre = null, int p_espece = 0, int p_niveau = 0, float p_echelle = 0f, float p_pv = 0f, float p_degats = 0f, int p_xp = 0) {
      if (p_nom != null) nom = p_nom;
      if (p_titre != null) titre = p_titre;
      espece = p_espece;
      niveau = p_niveau;
      echelle = p_echelle;
      pv = p_pv;
      degats = p_degats;
      xp = p_xp;
    }
    public DefChef Clone() { return (DefChef)MemberwiseClone(); }
  }

  /// <summary>
  /// One enemy arrow. vie counts seconds in flight, and degats is fixed when fired.
  /// </summary>
  public class Trait {
    public bool actif;
    public v3 pos;
    public v3 vel;
    public float vie;
    public float degats;
    public static implicit operator bool(Trait x) { return x != null; }
    public Trait() { }
    public Trait(bool p_actif = false, v3 p_pos = default, v3 p_vel = default, float p_vie = 0f, float p_degats = 0f) {
      actif = p_actif;
      pos = p_pos;
      vel = p_vel;
      vie = p_vie;
      degats = p_degats;
    }
    public Trait Clone() { return (Trait)MemberwiseClone(); }
  }

  /// <summary>
  /// One falling slab. t counts seconds since spawn, and frappe is set once the impact has been
  /// resolved.
  /// </summary>
  public class Dalle {
    public bool actif;
    public v3 pos;
    public float t;
    public bool frappe;
    public static implicit operator bool(Dalle x) { return x != null; }
    public Dalle() { }
    public Dalle(bool p_actif = false, v3 p_pos = default, float p_t = 0f, bool p_frappe = false) {
      actif = p_actif;
      pos = p_pos;
      t = p_t;
      frappe = p_frappe;
    }
    public Dalle Clone() { return (Dalle)MemberwiseClone(); }
  }
}
