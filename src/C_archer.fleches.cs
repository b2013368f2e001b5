public static partial class C_archer
{
    /// <summary>
    /// Moves every active arrow once per frame. An arrow stuck in an enemy only follows that enemy.
    /// A flying arrow moves in four sub-steps and checks, in order, ground or solid instance,
    /// enemies, training targets and obstacles. It then rebuilds its world matrix.
    /// </summary>
    private static void maj_fleches(float dt)
    {
        for(int i = 0; i < MAX_FLECHES; i++)
        {
            Fleche f = fleches[i];
            if(!f.actif) continue;
            if(f.plantee)
            {
                if(f.sur >= 0)
                {
                    /* l'emplacement de l'ennemi peut être réutilisé : si sa génération
                       a changé, la flèche disparaît */
                    Ennemi e = J.ennemis[f.sur];
                    if(!e.actif || e.generation != f.gen) f.actif = false; else
                         f.monde = J.m4_mul(C_ennemis.ennemi_repere(e), f.local);
                }
                continue;
            }
            f.vie += dt;
            v3 p = f.pos; v3 v = f.vel;
            Ennemi guide = f.guide >= 0 ? J.ennemis[f.guide] : null;
            // Setting f.guide to -1 ends homing for good, so later frames skip this check.
            if(guide != null && (!J.ennemi_hostile(guide) || guide.generation != f.guide_gen)) { guide = null; f.guide = -1; }
            // Four sub-steps of dt/4 keep a fast arrow from passing through thin colliders in one
            // jump. The loop stops as soon as the arrow plants.
            for(int pas = 0; pas < 4 && !f.plantee; pas++)
            {
                float h = dt / 4.0f;
                /* la flèche ciblée tourne lentement vers l'ennemi : un tir un peu
                   décalé peut encore se corriger en vol */
                if(guide != null)
                {
                    v3 vers = J.sub3(C_ennemis.ennemi_centre(guide), p);
                    // The capture radius is one sub-step of travel plus 0.35, so a homing arrow
                    // cannot overshoot the enemy's centre between sub-steps.
                    if(J.len3(vers) < VITESSE_FLECHE * h + 0.35f)
                    {
                        int k = J.indice(guide);
                        f.plantee = true; f.sur = k; f.gen = guide.generation; p = C_ennemis.ennemi_centre(guide);
                        // A multiplier of zero or below counts as 1.
                        toucher_ennemi(guide, archer_degats_fleche() * (f.mult > 0.0f ? f.mult : 1.0f), p, 1, v);
                        effet_fleche(f, guide);
                        break;
                    }
                    // Steering blends the unit directions with weight min(1, 12h), where h is one
                    // sub-step. At dt = 1/60, h is 1/240 and the weight is 0.05. The result is
                    // rescaled to VITESSE_FLECHE, so a guided arrow keeps constant speed and
                    // ignores gravity.
                    v = J.mul3(J.norm3(J.lerp3(J.norm3(v), J.norm3(vers), J.minf(1.0f, h * 12.0f))), VITESSE_FLECHE);
                }
                else if(f.effet != FL_PERCE) v.y -= GRAVITE_FLECHE * h;
                p = J.add3(p, J.mul3(v, h));
                // Hitting the ground or a solid instance plants the arrow and plays sound 2 at
                // volume 0.4. Enemy damage is skipped because the loop breaks here.
                if(p.y < C_monde.hauteur(p.x, p.z) || (J.dans_instance(p) && C_instance.instance_solide(p))) { f.plantee = true; C_son.son_jouer(2, p, 0.4f); break; }
                // FL_DECOR arrows never test enemies.
                for(int k2 = 0; k2 < J.MAX_ENNEMIS && f.effet != FL_DECOR; k2++)
                {
                    Ennemi e = J.ennemis[k2];
                    int z = C_ennemis.ennemi_zone(e, p);
                    if(z <= 0) continue;
                    // A piercing arrow never plants. It damages each enemy it enters once and
                    // records up to six indices in f.touches so the same enemy is not hit on later
                    // sub-steps.
                    if(f.effet == FL_PERCE)
                    {
                        bool deja = false;
                        for(int j = 0; j < f.nb_touches; j++) deja = deja || f.touches[j] == k2;
                        if(!deja) { if(f.nb_touches < 6) f.touches[f.nb_touches++] = k2; toucher_ennemi(e, archer_degats_fleche() * f.mult, p, 1, v); }
                        continue;
                    }
                    f.plantee = true; f.sur = k2; f.gen = e.generation;
                    toucher_ennemi(e, archer_degats_fleche() * (z == 2 ? 2.0f : 1.0f) * (f.mult > 0.0f ? f.mult : 1.0f), p, z, v);
                    effet_fleche(f, e);
                    break;
                }
                if(f.plantee) break;
                // td is the hit's distance from the target centre as a fraction of the radius.
                // Below 0.2 counts as a bull's-eye, below 0.5 as a fine shot, otherwise as a plain
                // hit.
                float td = f.effet == FL_DECOR ? -1.0f : cible_touchee(p);
                if(td >= 0.0f)
                {
                    f.plantee = true; J.archer.touches++; C_son.son_jouer(2, p, 1.0f);
                    if(td < 0.2f) { J.archer.dans_le_mille++; C_hud.hud_annoncer("Dans le mille !", 1.8f); }
                    else C_hud.hud_annoncer(td < 0.5f ? "Beau tir !" : "Touché", 1.8f);
                    break;
                }
                Liste obs; int nobs = C_monde.obstacles_proches(p.x, p.z, out obs);
                for(int i2 = 0; i2 < nobs; i2++)
                {
                    ref Obstacle o = ref J.obstacles.d[obs[i2]];
                    float dx = p.x - o.x, dz = p.z - o.z;
                    // Obstacles are vertical cylinders: inside radius r horizontally and below the
                    // top o.y + o.h.
                    if(dx * dx + dz * dz < o.r * o.r && p.y < o.y + o.h) { f.plantee = true; break; }
                }
            }
            // Setting vie to -100 makes the debug line print only once per arrow.
            if(f.plantee && f.vie > 0.0f && J.getenv("DBG_FLECHE")) { J.fprintf(J.stderr, "[flèche] plantée en %.1f %.1f %.1f (sol %.1f), sur %d, guide %d, vie %.2f\n", p.x, p.y, p.z, C_monde.hauteur(p.x, p.z), f.sur, f.guide, f.vie); f.vie = -100.0f; }
            // After 6 seconds of flight the arrow stops where it is.
            if(f.vie > 6.0f) f.plantee = true;
            f.pos = p; f.vel = v;
            v3 dir = J.norm3(v);
            // A planted arrow is drawn 0.35 back along its direction, so it looks embedded.
            f.monde = J.m4_mul(J.m4_translation(J.sub3(p, f.plantee ? J.mul3(dir, 0.35f) : J.V3(0.0f, 0.0f, 0.0f))), J.m4_aligner_y(dir));
            if(f.plantee && f.sur >= 0) f.local = J.m4_mul(J.m4_inverse_affine(C_ennemis.ennemi_repere(J.ennemis[f.sur])), f.monde);
        }
    }
    /* une cible d'entraînement touchée en p : distance au centre rapportée au rayon (0 au centre,
       1 au bord), -1 à côté ; le disque de 80 cm est à (0, 1.35, 0.1) dans le repère de la cible */
    private static float cible_touchee(v3 p)
    {
        // Returns the first target hit. The point goes into target space through inv, and the disc
        // is 0.3 thick about z = 0.1. For example, local (0.4, 1.35, 0.1) gives r = 0.4 and
        // returns 0.5, which is announced as "Touché".
        for(int k = 0; k < C_monde.nb_cibles; k++)
        {
            v3 l = J.m4_point(C_monde.cibles[k].inv, p);
            float dy = l.y - 1.35f, r = J.sqrtf_(l.x * l.x + dy * dy);
            if(J.absf(l.z - 0.1f) < 0.3f && r < 0.8f) return r / 0.8f;
        }
        return -1.0f;
    }
    /// <summary>
    /// Smoothstep on x clamped to [0, 1]; for example, 0.5 gives 0.5.
    /// </summary>
    private static float lisse(float x) { x = clampf(x, 0.0f, 1.0f); return x * x * (3.0f - 2.0f * x); }
    /* interpole entre les clés d'un tableau cyclique de période 100 */
    private static float courbe(PointC[] p, int n, float t)
    {
        PointC PT(int k) { return p[(k % n + n) % n]; }
        float TT(int k) { return k < 0 ? PT(k).t - 100f : (k < n ? PT(k).t : PT(k).t + 100f); }
        t = t - 100f * J.floorf_(t / 100f);
        int b = n - 1;
        for(int i = 0; i < n; i++) if(p[i].t > t) { b = i - 1; break; }
        if(b < 0) b = n - 1;
        float a = TT(b), d = TT(b + 1);
        if(t < a) t += 100f;
        float x = (t - a) / J.maxf(d - a, 0.001f);
        float p0 = PT(b - 1).a, p1 = PT(b).a, p2 = PT(b + 1).a, p3 = PT(b + 2).a;
        return 0.5f*(2.0f*p1 + (-p0+p2)*x + (2.0f*p0-5.0f*p1+4.0f*p2-p3)*x*x + (-p0+3.0f*p1-3.0f*p2+p3)*x*x*x);
    }
    /* pose d'une jambe mêlant marche et course, à l'amplitude amp */
    private static PoseJambe jambe_melee(float t, float crs, float amp)
    {
        float phase = t * 100f;
        // The stance phase lasts 60 units when walking and shrinks to 32 when running.
        float cyc = J.lerpf(60.0f, 32.0f, crs);
        float h = J.lerpf(courbe(M_HANCHE, J.nb_pts<PointC>(M_HANCHE), phase), courbe(C_HANCHE, J.nb_pts<PointC>(C_HANCHE), phase), crs);
        float g = J.lerpf(courbe(M_GENOU, J.nb_pts<PointC>(M_GENOU), phase), courbe(C_GENOU, J.nb_pts<PointC>(C_GENOU), phase), crs);
        float ck = J.lerpf(courbe(M_CHEVILLE, J.nb_pts<PointC>(M_CHEVILLE), phase), courbe(C_CHEVILLE, J.nb_pts<PointC>(C_CHEVILLE), phase), crs);
        PoseJambe p = new PoseJambe();
        p.hanche = -J.RAD(h) * amp;
        p.genou = J.RAD(g) * amp;
        // The foot angle adds up hip and knee, then takes away the ankle.
        p.pied = p.hanche + p.genou - J.RAD(ck) * amp;
        // The support weight fades in over the first 3 phase units and out over the last 3 before
        // cyc. At phase 1.5 it is 0.5, and it is 0 outside stance.
        p.appui = phase < cyc ? lisse(phase / 3.0f) * lisse((cyc - phase) / 3.0f) : 0.0f;
        return p;
    }
    /* hauteur de la hanche au-dessus du sol pour cette pose de jambe */
    private static float hauteur_jambe(PoseJambe p)
    {
        // Thigh and shin are each 0.47 long; the shin's angle is hip plus knee. With all angles
        // zero the height is 0.94 + 0.04 = 0.98.
        float @base = 0.47f * J.cosf_(p.hanche) + 0.47f * J.cosf_(p.hanche + p.genou);
        float pied = 0.040f + (p.pied > 0.0f ? 0.150f * J.sinf_(p.pied) : 0.055f * J.sinf_(-p.pied));
        return @base + pied;
    }
    /* fait tendre x vers cible par un ressort amorti, avancé en pas fixes */
    private static void ressort(ref float x, ref float vit, float cible, float raideur, float amorti, float dt)
    {
        // Sub-steps are never longer than 1/120 s, and dt = 0 still runs one step of zero length.
        int n = (int)(dt * 120.0f) + 1; float h = dt / n;
        for(int i = 0; i < n; i++)
        {
            float acc = raideur * (cible - x) - amorti * vit;
            // Speed is updated before position, which uses the new speed (semi-implicit Euler).
            vit += acc * h; x += vit * h;
        }
    }
}
