/*
 * Runs the druid's spells: magic orbs that fly and may home on a target, short-lived sparks, thorn
 * snares that deal damage in ticks, and the timed heals and mana flow. druide_lancer and
 * druide_competence start effects by taking free slots in three fixed pools; druide_maj advances
 * orbs, snares, heals and mana each frame, effets_maj ages the sparks, and druide_dessiner draws
 * whatever is active. Meshes and materials are built lazily by preparer, which druide_lancer,
 * druide_competence, druide_maj and effet_etincelle call first. Orbs and snares remember an enemy
 * slot together with its generation, and let go once that slot is no longer hostile or holds a
 * newer occupant.
 */
using static J;
using static C_ennemis;
using static C_archer;
using static C_instance;
using static C_monde;
using static C_hud;
using static C_son;

public static class C_druide
{
    /// <summary>
    /// Pool sizes: at most 16 orbs, 256 sparks and 4 snares at once; each pool handles a full state
    /// in its own way, noted where it is filled.
    /// </summary>
    const int MAX_ORBES = 16, MAX_PARCELLES = 256, MAX_RONCES = 4;
    const float VITESSE_ORBE = 30f;

    static Maillage m_boule, m_epine, m_tige;
    static Materiau mt_lune, mt_vie, mt_ronce, mt_tige, mt_eclat, mt_soleil;
    /// <summary>
    /// One seed shared by every random draw in this class, advanced on each call.
    /// </summary>
    static uint graine_globale = 12345;
    /// <summary>
    /// Keeps the low 24 bits and divides by 2^24, giving a float in [0, 1) with even steps that a
    /// float holds exactly; the largest result is 0xFFFFFF / 0x1000000 ≈ 0.99999994, so
    /// hasard_entre(a, b) never quite reaches b.
    /// </summary>
    static float hasard() => (hasard_u32(ref graine_globale) & 0xFFFFFF) / (float)0x1000000;
    static float hasard_entre(float a, float b) => a + (b - a) * hasard();
    /// <summary>
    /// Builds meshes and materials once: the m_boule test makes every later call return at once, so
    /// entry points can call it freely each frame.
    /// </summary>
    static void preparer()
    {
        if (m_boule is { }) return;
        // Mesh creation runs between collecte_suspendre(true) and a call that puts back the value
        // that first call returned.
        var collecte = collecte_suspendre(true);
        m_boule = envoyer(c_ellipsoide(1.0f, 1.0f, 1.0f, 10));
        m_epine = envoyer(PROFIL(6,2,K(0.000f, .012f, .012f, .012f, 0f),K(0.070f, .001f, .001f, .001f, 0f)));
        m_tige = envoyer(c_cylindre(0.025f, 0.018f, 1f, 7, true));
        collecte_suspendre(collecte);
        // mt_lune and mt_soleil use emission above 1 and skip lighting; mt_eclat is plain white,
        // unlit and casts no shadow, so sparks take all their colour from the tint passed at draw
        // time.
        var b = mat_simple(RVB(.8f, .9f, 1f)); b.emission = RVB(1.4f, 1.7f, 2.2f); b.sans_eclairage = true; mt_lune = nouveau_mat(b);
        var v = mat_simple(RVB(.4f, 1f, .45f)); v.emission = RVB(.25f, 1.1f, .3f); v.sans_eclairage = true; mt_vie = nouveau_mat(v);
        var r = mat_simple(RVB(.35f, .55f, .2f)); r.emission = RVB(.05f, .18f, .04f); mt_ronce = nouveau_mat(r);
        mt_tige = mat_motif(mat_tache(RVB(.22f, .32f, .12f), 20, .3f, true), 2, 8);
        var f = mat_simple(RVB(1f, 1f, 1f)); f.sans_eclairage = f.sans_ombre_portee = true; mt_eclat = nouveau_mat(f);
        var g = mat_simple(RVB(1f, .85f, .4f)); g.emission = RVB(2.4f, 1.6f, .5f); g.sans_eclairage = true; mt_soleil = nouveau_mat(g);
    }
    /// <summary>
    /// One projectile slot. guide is -1 when the orb flies unguided; mult scales its damage; sorte
    /// 0 is the small orb drawn with mt_lune, any other value the larger, slower one drawn with
    /// mt_soleil.
    /// </summary>
    public class Orbe
    {
        public bool actif;
        public v3 pos, vel;
        public float vie;
        public int guide, gen;                     // Ennemi : son rang, et la génération d'alors
        public float mult;
        public int sorte;
        public static implicit operator bool(Orbe x) => x != null;
        public Orbe() { }
        public Orbe(bool p_actif = false, v3 p_pos = default, v3 p_vel = default, float p_vie = 0f, int p_guide = 0,
                    int p_gen = 0, float p_mult = 0f, int p_sorte = 0)
        { actif = p_actif; pos = p_pos; vel = p_vel; vie = p_vie; guide = p_guide; 
          gen = p_gen; 
          mult = p_mult; 
          sorte = p_sorte; }
        public Orbe Clone() => (Orbe)MemberwiseClone();
    }
    /// <summary>
    /// A slot is free when actif is false; druide_lancer replaces the whole object when reusing it,
    /// so old fields never leak into a new orb.
    /// </summary>
    static Orbe[] orbes = nouveaux<Orbe>(MAX_ORBES);
    public class Parcelle
    {
        public bool actif;
        public v3 pos, vel;
        public float vie, duree, taille;
        public int sorte;
        public static implicit operator bool(Parcelle x) => x != null;
        public Parcelle() { }
        public Parcelle(bool p_actif = false, v3 p_pos = default, v3 p_vel = default, float p_vie = 0f,
                        float p_duree = 0f, float p_taille = 0f, int p_sorte = 0)
        { actif = p_actif; pos = p_pos; vel = p_vel; vie = p_vie; duree = p_duree; 
          taille = p_taille; 
          sorte = p_sorte; }
        public Parcelle Clone() => (Parcelle)MemberwiseClone();
    }
    static Parcelle[] parcelles = nouveaux<Parcelle>(MAX_PARCELLES);
    /// <summary>
    /// A snare on enemy slot e, valid only while that slot's generation still equals gen; t is the
    /// time left in seconds and tic the time to the next damage tick.
    /// </summary>
    public class Ronce
    {
        public bool actif;
        public int e, gen;
        public float t, tic;
        public static implicit operator bool(Ronce x) => x != null;
        public Ronce() { }
        public Ronce(bool p_actif = false, int p_e = 0, int p_gen = 0, float p_t = 0f, float p_tic = 0f)
        { actif = p_actif; e = p_e; 
          gen = p_gen; 
          t = p_t; tic = p_tic; }
        public Ronce Clone() => (Ronce)MemberwiseClone();
    }
    static Ronce[] ronces = nouveaux<Ronce>(MAX_RONCES);
    /// <summary>
    /// Seconds left of the regeneration armed by skill 4; druide_maj counts it down.
    /// </summary>
    static float regen_t;
    /// <summary>
    /// Spark tints indexed by sorte; values above 1 over-brighten the white unlit material, so
    /// sorte 3 and 7 glow hot. An index outside 0 to 9 falls back to entry 0 when drawn.
    /// </summary>
    static readonly v3[] COUL_ECLAT = { RVB(1.4f, 1.7f, 2.2f), RVB(.4f, 1.6f, .5f), RVB(.5f, .9f, .3f), RVB(2.6f, 1.1f, .25f),
                                 RVB(1.3f, 1.8f, 2.4f), RVB(.7f, .05f, .03f), RVB(2.2f, 2f, .6f), RVB(2.6f, 1.8f, .5f),
                                 RVB(.6f, 1.3f, 2.4f), RVB(2f, .5f, .45f) };
    /// <summary>
    /// Takes the first inactive slot; with all 256 busy the spark is dropped without notice. vie
    /// starts at 0 because the whole object is replaced.
    /// </summary>
    static void etincelle(v3 p, v3 vel, float duree, float taille, int sorte)
    {
        for (int i = 0; i < MAX_PARCELLES; i++) if (!parcelles[i].actif)
        {
            parcelles[i] = new Parcelle { actif = true, pos = p, vel = vel, duree = duree, taille = taille, sorte = sorte };
            return;
        }
    }
    /// <summary>
    /// Entry point for other code: prepares the meshes first so the spark can be drawn, then uses
    /// the same pool and the same drop rule.
    /// </summary>
    public static void effet_etincelle(v3 p, v3 vel, float duree, float taille, int sorte) { preparer(); etincelle(p, vel, duree, taille, sorte); }
    public static void druide_reinitialiser()
    {
        // Also ends any heal over time, the sève regeneration and the casting pose; mana is left
        // as it is.
        raz(orbes); raz(parcelles); raz(ronces); regen_t = 0f; archer.soin_continu = 0; archer.incantation = 0;
    }
    // Le mana grandit avec le rang.
    static float mana_max() => 100f + 8f * (archer.niveau - 1);
    /// <summary>
    /// Fires one orb from the staff tip toward the aim point. A sun orb (sorte not 0) leaves at 0.8
    /// × 30 = 24 units per second, the plain orb at 30.
    /// </summary>
    public static void druide_lancer(float mult, int sorte)
    {
        preparer();
        var p = archer_bout_baton(); var d = sub3(archer_point_vise(), p); var l = len3(d); 
        // Normalises the offset, falling back to the camera direction when tip and aim point lie
        // within 0.01 of each other, where dividing by the length would blow up.
        d = l > .01f ? mul3(d, 1f / l) : archer.cam_dir;
        // La visée tombe sur autre chose qu'une créature hostile : l'orbe n'est pas guidé.
        var cible = ennemi_cible is { } && ennemi_hostile(ennemi_cible) ? ennemi_cible : null;
        // First free slot wins. With all 16 busy no orb is made, yet the pose, shot count,
        // heading, sound and sparks below still happen.
        for (int i = 0; i < MAX_ORBES; i++) if (!orbes[i].actif)
        {
            orbes[i] = new Orbe { actif = true, pos = p, vel = mul3(d, VITESSE_ORBE * (sorte != 0 ? 0.8f : 1f)),
                guide = cible is { } ? indice(cible) : -1, gen = cible is { } ? cible.generation : 0, mult = mult, sorte = sorte };
            break;
        }
        // cap is set from the flight direction with atan2(x, z), so the archer turns to face the
        // shot.
        archer.incantation = 1; archer.hors_combat = 0; archer.tirs++; archer.cap = atan2f_(d.x, d.z);
        son_jouer(26, p, 0.35f);
        for (int j = 0; j < (sorte != 0 ? 14 : 6); j++) etincelle(p, V3(hasard_entre(-1, 1), hasard_entre(0, 1.5f), hasard_entre(-1, 1)), 0.35f, 0.025f, sorte != 0 ? 7 : 0);
    }
    static Ennemi cible_visee(float portee) => C_archer.archer_cible(portee);
    /// <summary>
    /// Mana is checked against cp.rage up front but spent only in the common tail after a case
    /// breaks; every case that returns false leaves mana and casting state unchanged.
    /// </summary>
    public static bool druide_competence(int i)
    {
        preparer();
        var cp = competence(i);
        if (archer.mana < cp.rage) { hud_annoncer(fmt("%s : il faut %d de mana.", cp.nom, cp.rage), 1.2f); return false; }
        switch (i)
        {
        // The number shown is capped by the missing health: with pv_max 200 and pv 170, 30 % would
        // be 60, but gagne is 30 and pv stops at 200. soin_continu = 5 then gives druide_maj five
        // more seconds at 3 % of pv_max per second.
        case 0: { var gagne = minf(archer.pv_max * .3f, archer.pv_max - archer.pv); archer.pv = minf(archer.pv_max, archer.pv + archer.pv_max * .3f); archer.soin_continu = 5; 
               hud_chiffre(add3(archer.pos, V3(.3f, 2.1f, 0)), fmt("+%d", (int)(gagne + .5f)), C4(.45f, 1, .5f, 1), 1.3f, .9f, .34f);
               son_jouer(7, archer.pos, 1f); for (int j = 0; j < 28; j++) { float a = hasard() * TAU, r = hasard_entre(.3f, .7f); etincelle(add3(archer.pos, V3(cosf_(a) * r, hasard_entre(.1f, 1.6f), sinf_(a) * r)), V3(0, hasard_entre(.6f, 1.4f), 0), hasard_entre(.8f, 1.4f), 0.03f, 1); } } break;
        // Needs an enemy within 30 units of reach; without one the skill fails before any cost.
        case 1: { var e = cible_visee(30f); if (e is null) { hud_annoncer("Ronces : choisissez une cible (30 m au plus).", 1.4f); return false; }
               // Takes the first free snare; when all four are busy s stays 0 and the snare in
               // slot 0 is replaced.
               int s = 0; for (int j = 0; j < MAX_RONCES; j++) { if (!ronces[j].actif) { s = j; break; } }
               // tic = 0 makes the first damage land on the next druide_maj; entrave is raised to
               // at least 4 and never shortened.
               ronces[s] = new Ronce { actif = true, e = indice(e), gen = e.generation, t = 4, tic = 0 }; e.entrave = maxf(e.entrave, 4f);
               son_jouer(13, e.pos, 0.9f); hud_chiffre(add3(e.pos, V3(0, 1.9f * maxf(e.echelle, 1), 0)), "Pris dans les ronces !", C4(.55f, .9f, .35f, 1), 1, .5f, .26f); } break;
        // Faces the target within 45, then druide_lancer fires a sun orb with mult 1.8;
        // druide_lancer spends no mana itself, the common tail does.
        case 3: { if (archer_cible(45) is null) { hud_annoncer("Colère du soleil : choisissez une cible.", 1.2f); return false; } var d = sub3(C_archer.ennemi_cible.pos, archer.pos); archer.cap = atan2f_(d.x, d.z);
               druide_lancer(1.8f, 1); son_jouer(26, archer.pos, 0.6f); } break;
        // Only arms the timer: druide_maj heals 4 % of pv_max per second for 12 s, about 48 % in
        // all if nothing cuts it short.
        case 4: { regen_t = 12; hud_annoncer("La sève de Brocéliande vous parcourt.", 1.2f); son_jouer(7, archer.pos, 0.8f);
               for (int j = 0; j < 20; j++) etincelle(add3(archer.pos, V3(hasard_entre(-.6f, .6f), hasard_entre(0, .4f), hasard_entre(-.6f, .6f))), V3(0, hasard_entre(.8f, 1.6f), 0), 1.2f, 0.03f, 1); } break;
        case 5: {
                var e = cible_visee(30f);
                if (e is null) { hud_annoncer("Essaim de lucioles : choisissez une cible (30 m au plus).", 1.4f); return false; }
                Ennemi q = e;
                // Hands 0.4 × arrow damage to archer_affliger with the other values as written.
                archer_affliger(q, 8, archer_degats_fleche() * 0.4f, 2);
                var d = sub3(q.pos, archer.pos); archer.cap = atan2f_(d.x, d.z);
                // Each spark flies along the direction to the target with a random offset of up to
                // 2 units, at 4 to 9 units per second.
                for (int j = 0; j < 24; j++) etincelle(add3(archer_bout_baton(), V3(hasard_entre(-.3f, .3f), hasard_entre(-.2f, .3f), hasard_entre(-.3f, .3f))), mul3(norm3(add3(d, V3(hasard_entre(-2f, 2f), hasard_entre(0f, 2f), hasard_entre(-2f, 2f)))), hasard_entre(4, 9)), 1.2f, 0.025f, 6);
                hud_chiffre(add3(q.pos, V3(0, 1.9f * maxf(q.echelle, 1), 0)), "Lucioles !", C4(1, .92f, .45f, 1), 1, .5f, .26f); son_jouer(26, q.pos, 0.5f);
                break;
            }
        // Hits every hostile enemy in the same instance state within 7 units; d.y = 0 ignores
        // height so enemies above or below still count. Each takes 1.5 × arrow damage.
        case 6: { int fr = 0; for (int j = 0; j < MAX_ENNEMIS; j++) { var e = ennemis[j]; if (!ennemi_hostile(e) || e.instance != en_instance) continue; var d = sub3(e.pos, archer.pos); d.y = 0; float l = len3(d); if (l > 7) continue;
                           // n falls back to +z when an enemy stands on the archer, keeping the
                           // push defined; only enemies still hostile after the hit are pushed and
                           // held for at least 1 s.
                           var n = l > .01f ? mul3(d, 1 / l) : V3(0, 0, 1); archer_toucher(e, archer_degats_fleche() * 1.5f, add3(e.pos, V3(0, 0.9f * maxf(e.echelle, 1), 0)), 1, n); if (ennemi_hostile(e)) { ennemi_secouer(e, n, 2.2f); e.entrave = maxf(e.entrave, 1f); } fr++; }
                  for (int j = 0; j < 60; j++) { float a = j * TAU / 60; etincelle(add3(archer.pos, V3(cosf_(a) * 0.8f, 0.15f, sinf_(a) * 0.8f)), V3(cosf_(a) * 9, hasard_entre(.5f, 2f), sinf_(a) * 9), 0.7f, 0.04f, 2); }
                  // fr drives both the count and the plural endings: 1 gives "1 créature frappée",
                  // 3 gives "3 créatures frappées", and 0 shows the name alone.
                  son_jouer(24, archer.pos, 1.2f); hud_annoncer(fr != 0 ? fmt("Courroux de Brocéliande : %d créature%s frappée%s", fr, fr > 1 ? "s" : "", fr > 1 ? "s" : "") : "Courroux de Brocéliande", 1.2f); } break;
        // The larger heal: 60 % of pv_max at once, with no heal over time.
        case 7: { var gagne = minf(archer.pv_max * .6f, archer.pv_max - archer.pv); archer.pv = minf(archer.pv_max, archer.pv + archer.pv_max * .6f);
               hud_chiffre(add3(archer.pos, V3(.3f, 2.1f, 0)), fmt("+%d", (int)(gagne + .5f)), C4(.5f, .8f, 1, 1), 1.4f, 1, .38f);
               for (int j = 0; j < 40; j++) { float a = hasard() * TAU, r = hasard_entre(.2f, .9f); etincelle(add3(archer.pos, V3(cosf_(a) * r, hasard_entre(2.2f, 2.8f), sinf_(a) * r)), V3(0, hasard_entre(-1.6f, -.8f), 0), 1.4f, 0.032f, 8); }
               son_jouer(6, archer.pos, 0.7f); hud_annoncer("La Dame du Lac veille sur vous.", 1.4f); } break;
        // Places the spirit 1.5 units from the archer, 1.2 radians off the heading.
        case 2: { var ap = add3(archer.pos, V3(sinf_(archer.cap + 1.2f) * 1.5f, 0, cosf_(archer.cap + 1.2f) * 1.5f));
               // Dans l'instance, le sol est à 0, et non à la hauteur de la grande carte.
               ap.y = en_instance ? 0 : hauteur(ap.x, ap.z);
               // A failed summon returns before the common tail, so no mana is spent.
               if (ennemi_invoquer_esprit(ap, 30) is null) return false;
               son_jouer(17, ap, 1.0f); hud_annoncer("Un loup-esprit répond à votre appel !", 1.6f);
               for (int j = 0; j < 24; j++) etincelle(add3(ap, V3(hasard_entre(-.5f, .5f), hasard_entre(0, .9f), hasard_entre(-.5f, .5f))), V3(0, hasard_entre(.3f, 1f), 0), hasard_entre(0.6f, 1.1f), 0.03f, 0); } break;
        }
        // Common tail for every case that breaks; it also restarts the out-of-combat clock that
        // drives mana regeneration.
        archer.mana -= cp.rage; archer.incantation = 1; archer.hors_combat = 0; return true;
    }
    /// <summary>
    /// Per-frame update: mana and pose, then the two heals, then orbs in four substeps, then snare
    /// ticks.
    /// </summary>
    public static void druide_maj(float dt)
    {
        preparer();
        var a = archer;
        a.mana_max = mana_max();
        // hors_combat grows each frame and every cast resets it, so mana returns at 3.5 per second
        // while casting and 9 per second after 5 s without; refilling 100 takes about 29 s against
        // 11 s.
        a.hors_combat += dt; a.mana = minf(a.mana_max, a.mana + dt * (a.hors_combat > 5 ? 9f : 3.5f));
        // From 1, incantation fades to 0 in 1 / 1.6 = 0.625 s.
        if (a.incantation > 0) a.incantation = maxf(0, a.incantation - dt * 1.6f);

        if (regen_t > 0 && !a.mort) { regen_t = maxf(0, regen_t - dt); a.pv = minf(a.pv_max, a.pv + a.pv_max * 0.04f * dt);
            // hasard() < dt × 8 gives about 8 sparks per second whatever the frame rate, as long
            // as dt × 8 stays below 1.
            if (hasard() < dt * 8) etincelle(add3(a.pos, V3(hasard_entre(-.4f, .4f), hasard_entre(.1f, 1.7f), hasard_entre(-.4f, .4f))), V3(0, .6f, 0), 1, 0.02f, 1); }
        if (a.soin_continu > 0 && !a.mort) { a.soin_continu = maxf(0, a.soin_continu - dt); a.pv = minf(a.pv_max, a.pv + a.pv_max * 0.03f * dt);
            if (hasard() < dt * 10) etincelle(add3(a.pos, V3(hasard_entre(-.4f, .4f), hasard_entre(.2f, 1.6f), hasard_entre(-.4f, .4f))), V3(0, .8f, 0), 0.9f, 0.022f, 1); }
        for (int i = 0; i < MAX_ORBES; i++) { var o = orbes[i]; if (!o.actif) continue;
            o.vie += dt;
            // The enemy is looked up again from its slot each frame; the generation test next
            // rules out a newer occupant of that slot.
            var g = o.guide >= 0 ? ennemis[o.guide] : null;
            // Only the guidance is dropped: the orb carries on straight with its current velocity.
            if (g is { } && (!ennemi_hostile(g) || g.generation != o.gen)) { g = null; o.guide = -1; }
            // Four substeps of dt / 4 keep fast orbs from passing through small enemies: at 30
            // units per second and 60 frames per second, each substep moves 0.125.
            for (int step = 0; step < 4 && o.actif; step++)
            {
                if (g is { })
                {
                    var dd = sub3(ennemi_centre(g), o.pos);
                    // Hit radius is one substep of travel plus 0.35: 0.125 + 0.35 = 0.475 at 60
                    // frames per second. A guided hit always counts as zone 1.
                    if (len3(dd) < VITESSE_ORBE * dt / 4f + 0.35f)
                    {
                        o.pos = ennemi_centre(g);
                        archer_toucher(g, archer_degats_fleche() * 0.95f * o.mult, o.pos, 1, o.vel);
                        a.touches++; for (int k = 0; k < 10; k++) etincelle(o.pos, V3(hasard_entre(-2, 2), hasard_entre(-1, 2), hasard_entre(-2, 2)), 0.4f, 0.03f, o.sorte != 0 ? 7 : 0);
                        o.actif = false; break;
                    }
                    // Blends toward the target by 3 × dt per substep (0.05 at 60 frames per
                    // second), then rescales to 30; a guided sun orb thus speeds up from 24 to 30
                    // on its first turn, while an unguided one keeps 24.
                    o.vel = mul3(norm3(lerp3(norm3(o.vel), norm3(dd), minf(1, dt / 4 * 12))), VITESSE_ORBE);
                }
                o.pos = add3(o.pos, mul3(o.vel, dt / 4));
                var sol = en_instance ? 0f : hauteur(o.pos.x, o.pos.z);
                // The 2.5 s lifetime bounds range at 75 units, or 60 for an unguided sun orb.
                if (o.pos.y < sol || (dans_instance(o.pos) && instance_solide(o.pos)) || o.vie > 2.5f) { o.actif = false; break; }
                // Tests every enemy slot through ennemi_zone; zone 2 multiplies damage by 1.5, so
                // a sun orb (mult 1.8) deals 0.95 × 1.8 × 1.5 ≈ 2.57 × arrow damage there.
                for (int j = 0; j < MAX_ENNEMIS; j++) { var e = ennemis[j]; int zone = ennemi_zone(e, o.pos);
                    if (zone > 0) { archer_toucher(e, archer_degats_fleche() * 0.95f * o.mult * (zone == 2 ? 1.5f : 1), o.pos, zone, o.vel);
                        a.touches++; for (int k = 0; k < 10; k++) etincelle(o.pos, V3(hasard_entre(-2, 2), hasard_entre(-1, 2), hasard_entre(-2, 2)), 0.4f, 0.03f, o.sorte != 0 ? 7 : 0);
                        o.actif = false; break; } }
            }
            // A trail spark appears with chance 0.6 per frame, not scaled by dt, so trails grow
            // denser at higher frame rates.
            if (o.actif && hasard() < 0.6f) etincelle(o.pos, V3(0, 0.2f, 0), 0.3f, o.sorte != 0 ? 0.026f : 0.018f, o.sorte != 0 ? 7 : 0);
        }
        for (int k = 0; k < MAX_RONCES; k++) { var rn = ronces[k]; if (!rn.actif) continue; var e = ennemis[rn.e];
            // L'occupant d'une case libérée ne doit pas hériter du piège.
            if (!ennemi_hostile(e) || e.generation != rn.gen) { rn.actif = false; continue; }
            rn.t -= dt; rn.tic -= dt;
            // With tic starting at 0, ticks land near 0, 1, 2 and 3 s after casting, about four
            // hits of 0.35 × arrow damage before t runs out.
            if (rn.tic <= 0) { rn.tic = 1f; archer_toucher(e, archer_degats_fleche() * 0.35f, add3(e.pos, V3(0, .4f, 0)), 1, V3(0, 0, 0));
                // A kill by the tick ends the snare at once.
                if (!ennemi_hostile(e)) { rn.actif = false; continue; } }
            if (rn.t <= 0) rn.actif = false;
        }
    }
    public static void effets_maj(float dt)
    {
        // Sparks drift and slow down: velocity is scaled by 1 - 1.5 × dt each frame, 0.975 at 60
        // frames per second, and a spark ends once vie passes duree.
        for (int i = 0; i < MAX_PARCELLES; i++) { var q = parcelles[i]; if (!q.actif) continue; q.vie += dt; if (q.vie > q.duree) { q.actif = false; continue; } q.pos = add3(q.pos, mul3(q.vel, dt)); q.vel = mul3(q.vel, 1f - dt * 1.5f); }
    }

    // ---------------------------------------------------------------- affichage
    public static void druide_dessiner()
    {
        // Nothing is drawn before preparer has run.
        if (m_boule is null) return;
        for (int i = 0; i < MAX_ORBES; i++) { var o = orbes[i]; if (!o.actif) continue;
            float rr = o.sorte != 0 ? 0.15f : 0.09f;
            dessiner(m_boule, o.sorte != 0 ? mt_soleil : mt_lune, m4_trs(o.pos, V3(0, 0, 0), V3(rr, rr, rr)), RVB(1, 1, 1));
            // Lights go into a scene list capped at 12 here; orbs past the cap still draw but add
            // no light.
            if (scene.nb_feux < 12) scene.feux[scene.nb_feux++] = new Lumiere { pos = o.pos, col = o.sorte != 0 ? RVB(1.6f, 1, 0.3f) : RVB(0.6f, 0.8f, 1.4f), portee = o.sorte != 0 ? 7.0f : 5.0f };
        }
        // t falls from 1 at birth to 0 at the end, so a spark shrinks to 40 % of taille and dims
        // to 40 % of its tint.
        for (int i = 0; i < MAX_PARCELLES; i++) { var q = parcelles[i]; if (!q.actif) continue; float t = 1 - q.vie / q.duree; float rr = q.taille * (0.4f + 0.6f * t);
            var c = COUL_ECLAT[q.sorte >= 0 && q.sorte < 10 ? q.sorte : 0];
            dessiner(m_boule, mt_eclat, m4_trs(q.pos, V3(0, 0, 0), V3(rr, rr, rr)), mul3(c, 0.4f + 0.6f * t));
        }
        if (archer.soin_continu > 0 && scene.nb_feux < 12) scene.feux[scene.nb_feux++] = new Lumiere { pos = add3(archer.pos, V3(0, 1.0f, 0)), col = RVB(0.3f, 0.9f, 0.4f), portee = 3.5f };
        for (int i = 0; i < MAX_RONCES; i++) { var r = ronces[i];
            if (!r.actif) continue;
            var e = ennemis[r.e];
            float ech = maxf(e.echelle, 1f);
            // pousse reaches 1 in the first 0.25 s of the 4 s snare and fanes falls from 1 to 0 in
            // the last 0.5 s; at t = 3.9, pousse = 0.4 and hmax = 0.3 × ech.
            float pousse = minf(1f, (4 - r.t) * 4f);
            float fanes = minf(1f, r.t * 2f);
            float r0 = 0.42f * ech, hmax = 0.75f * ech * pousse * fanes;
            // Seven stems spaced around the enemy, each made of four segments that twist 1.6
            // radians as they rise and draw in by 35 % toward the top.
            for (int b = 0; b < 7; b++)
            {
                float a0 = b * TAU / 7 + 0.3f;
                var pr = add3(e.pos, V3(cosf_(a0) * r0, 0, sinf_(a0) * r0));
                for (int sgt = 1; sgt <= 4; sgt++)
                {
                    float tt = sgt / 4f, a = a0 + tt * 1.6f, r1 = r0 * (1 - 0.35f * tt);
                    var p = add3(e.pos, V3(cosf_(a) * r1, hmax * tt, sinf_(a) * r1));
                    var axe = sub3(p, pr); float len = len3(axe);
                    if (len > .001f)
                    {
                        // A cylinder is stretched from the previous point to p, and the thorn at p
                        // points outward with a slight upward tilt.
                        dessiner(m_tige, mt_tige, m4_mul(m4_translation(mul3(add3(pr, p), .5f)), m4_mul(m4_aligner_y(axe), m4_echelle(V3(1, len, 1)))), RVB(1, 1, 1));
                        dessiner(m_epine, mt_ronce, m4_mul(m4_translation(p), m4_aligner_y(norm3(V3(cosf_(a), .3f, sinf_(a))))), RVB(1, 1, 1));
                    }
                    pr = p;
                }
            }
        }
    }
}
