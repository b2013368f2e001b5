
// sons nommes : indices dans C_son.sons
public enum E_son
{
    /// <summary>
    /// The value 6 matches the slot sons[6] that synthetiser fills with four notes started 0.12 s
    /// apart. The enum member is meant to be cast to int and passed as the index to son_interface
    /// or son_jouer.
    /// </summary>
    SON_LIEN = 6, // pierres de lien et de rappel : les 4 notes de la rune
}

public static class C_son
{
    /// <summary>
    /// Seed for hasard. It is passed by ref to J.hasard_u32, so that call can update it between
    /// draws. It is separate from graine, which drives bruit.
    /// </summary>
    private static uint graine_globale = 12345;
    /// <summary>
    /// Sample rate in Hz. It sets buffer lengths in nouveau, turns sample indices into seconds (i /
    /// FREQ) and frequencies into per-sample phase steps, and is given to J.plat_audio_ouvrir.
    /// </summary>
    const int FREQ = 44100;

    /// <summary>
    /// A mono sound buffer: d holds the samples and n how many of them are valid. Voices play it
    /// back by reference, so one buffer can sound in several voices at once.
    /// </summary>
    public class Echantillon
    {
        /// <summary>
        /// Each synthesized buffer has been run through normaliser, so its largest absolute value
        /// equals that sound's chosen peak level.
        /// </summary>
        public float[] d;
        /// <summary>
        /// remplir stops a voice once its read position reaches n - 1, because it interpolates each
        /// sample with the next one.
        /// </summary>
        public int n;
        /// <summary>
        /// Converts to true when the reference is non-null, so an Echantillon can be tested
        /// directly in a condition.
        /// </summary>
        public static implicit operator bool(Echantillon x) { return x != null; }
        public Echantillon() { }
        /// <summary>
        /// When p_d is null, d keeps its default. Only n is always assigned.
        /// </summary>
        public Echantillon(float[] p_d = null, int p_n = 0) { if (p_d != null) d = p_d; n = p_n; }
        /// <summary>
        /// MemberwiseClone is a shallow copy, so the clone shares the same d array as the original.
        /// </summary>
        public Echantillon Clone() { return (Echantillon)MemberwiseClone(); }
    };
    /// <summary>
    /// One playback slot. pos is a fractional read index into e.d. vitesse is added to pos for each
    /// output sample, so 1 plays at normal pitch and 0.9 plays slower and lower. g and d are the
    /// left and right gains. musique routes the voice through the music volume.
    /// </summary>
    public class Voix
    {
        /// <summary>
        /// The default sample has d null. That is harmless, because remplir only reads voices
        /// marked actif, and lancer never starts a voice whose sample has no data.
        /// </summary>
        public Echantillon e = new Echantillon();
        public float pos;
        public float vitesse;
        public float g;
        public float d;
        public bool actif;
        public bool musique;
        public static implicit operator bool(Voix x) { return x != null; }
        public Voix() { }
        public Voix(Echantillon p_e = null, float p_pos = 0, float p_vitesse = 0, float p_g = 0, float p_d = 0, bool p_actif = false, bool p_musique = false) { if (p_e != null) e = p_e; pos = p_pos; vitesse = p_vitesse; g = p_g; d = p_d; actif = p_actif; musique = p_musique; }
        public Voix Clone() { return (Voix)MemberwiseClone(); }
    };

    /// <summary>
    /// Fixed polyphony. When all voices are busy, lancer steals one instead of growing the array.
    /// </summary>
    private const int NB_VOIX = 40;
    /// <summary>
    /// When false, son_maj fades vol_musique toward 0 and stops calling musique_suivante. The drone
    /// and the music voices then fade out through vol_musique.
    /// </summary>
    public static bool musique_active = true;

    /// <summary>
    /// Xorshift state for bruit. Any nonzero value works; a zero state would stay zero and only
    /// ever yield -1.
    /// </summary>
    private static uint graine = 0x9e3779b9;
    /// <summary>
    /// Valid indices are 0 to 31. son_interface and son_jouer ignore anything outside that range.
    /// </summary>
    private static Echantillon[] sons = J.nouveaux<Echantillon>(32);   // effets sonores
    /// <summary>
    /// Entry i is pitched synthetiser_demi_tons[i] semitones above 146.83 Hz. Entries i and i + 7
    /// are exactly 12 semitones apart, which is what the bass line in musique_suivante relies on.
    /// </summary>
    private static Echantillon[] notes = J.nouveaux<Echantillon>(15); // notes pincees pour la musique (2 octaves)
    /// <summary>
    /// Fifteen semitone offsets, one per entry of notes. The second seven repeat the first seven
    /// plus 12, and the last value is 24.
    /// </summary>
    static readonly float[] synthetiser_demi_tons = new float[] { 0, 2, 3, 5, 7, 9, 10, 12, 14, 15, 17, 19, 21, 22, 24 };
    private static Voix[] voix = J.nouveaux<Voix>(NB_VOIX);
    /// <summary>
    /// Running time in seconds. remplir uses it for the slow swell of the drone volume.
    /// </summary>
    private static float t_musique;
    /// <summary>
    /// Seconds until the next bird chirp may start. The first chirp waits 2 s.
    /// </summary>
    private static float t_oiseau = 2;
    /// <summary>
    /// Phases of the three drone oscillators. remplir wraps each one back once it exceeds TAU.
    /// </summary>
    private static float[] bourdon_ph = new float[3];
    /// <summary>
    /// Current melody index into notes. musique_suivante keeps it between 3 and 13, and the
    /// resolution rule pulls it toward 7.
    /// </summary>
    private static int degre = 7;
    /// <summary>
    /// Filter state for the wind noise. Each sample moves it a small fraction toward a fresh bruit
    /// value.
    /// </summary>
    private static float vent_lp;
    private static float vent_mod;
    /// <summary>
    /// Music gain, eased toward the options volume, or toward 0 when music is off. It scales music
    /// voices and the drone in remplir.
    /// </summary>
    private static float vol_musique;
    private static float crepitement;
    /// <summary>
    /// Six rhythm patterns of four steps each, with durations in beats. Every row sums to 4, for
    /// example 1.5 + 0.5 + 1 + 1. A 0 means the bar ends before that step.
    /// </summary>
    private static readonly float[,] musique_suivante_rythmes = new float[,] { { 1, 1, 1, 1 }, { 1.5f, 0.5f, 1, 1 }, { 2, 1, 1, 0 }, { 1, 0.5f, 0.5f, 2 }, { 0.5f, 0.5f, 1, 2 }, { 1, 1, 2, 0 } };
    private static int musique_suivante_motif = 0;
    private static int musique_suivante_pas = 0;
    private static int mesure;
    /// <summary>
    /// -1 means no chirp is playing. Otherwise it holds the chirp's elapsed seconds, which remplir
    /// advances one sample at a time and resets to -1 after 0.5 s.
    /// </summary>
    private static float oiseau_t = -1;
    private static float oiseau_f;
    private static float oiseau_ph;
    private static float oiseau_pan;
    /// <summary>
    /// Same convention as oiseau_t, with a 0.3 s drop length.
    /// </summary>
    private static float goutte_t = -1;
    private static float goutte_f;
    private static float goutte_ph;
    private static float goutte_pan;
    private static float prochaine_goutte = 1;
    /// <summary>
    /// Blend from 0 (surface) to 1 (in an instance), eased in son_maj. It colours the drone and
    /// wind and mutes birds above 0.5.
    /// </summary>
    private static float caverne;
    /// <summary>
    /// Length of the echo delay line in samples. At FREQ, 9261 samples is 0.21 s.
    /// </summary>
    const int ECHO = 9261;
    /// <summary>
    /// Left and right delay rings share the read/write index echo_i, which wraps at ECHO.
    /// </summary>
    private static float[] echo_g = new float[ECHO];
    private static float[] echo_d = new float[ECHO];
    private static int echo_i;
    /// <summary>
    /// Base frequencies of the three drone oscillators in Hz, before remplir lowers them
    /// underground.
    /// </summary>
    private static readonly float[] remplir_fr = new float[] { 73.42f, 110, 146.83f };

    /// <summary>
    /// Keeps the low 24 bits of the next value and divides by 2^24, giving a result in [0, 1).
    /// </summary>
    static float hasard() { return (float)(J.hasard_u32(ref graine_globale) & 0xffffff) / 16777216f; }
    static float hasard_entre(float a, float b) { return a + (b - a) * hasard(); }
    /// <summary>
    /// Three xorshift steps on graine, then the low 24 bits are divided by 2^23 and shifted by -1.
    /// The result lies in [-1, 1): 0 maps to -1 and 0xffffff to just under 1.
    /// </summary>
    static float bruit()
    {
        graine ^= graine << 13; graine ^= graine >> 17; graine ^= graine << 5;
        return (float)(graine & 0xffffff) / 8388608f - 1f;
    }
    /// <summary>
    /// Maps bruit from [-1, 1) onto [0, 1). It advances the same graine state.
    /// </summary>
    static float alea01() { return (bruit() + 1f) * 0.5f; }

    /// <summary>
    /// Sets n to duree * FREQ truncated toward zero and returns a zeroed buffer of that length. For
    /// example, 0.2 s gives about 8820 samples. Each synthetiser block reads n back through the
    /// ref.
    /// </summary>
    static float[] nouveau(float duree, ref int n)
    { n = (int)(duree * FREQ); return new float[n]; }

    /// <summary>
    /// While t &lt; attaque the first factor ramps linearly from 0 to 1 and the J.expf_ argument is
    /// 0. After that the ramp stays at 1 and the argument becomes -(t - attaque) / decroissance.
    /// </summary>
    static float env(float t, float attaque, float decroissance)
    {
        return (t < attaque ? t / attaque : 1f) * J.expf_(-(t - (t < attaque ? t : attaque)) / decroissance);
    }
    /// <summary>
    /// Filters in place with one state value y that starts at 0. Each output moves the fraction a
    /// of the way from y toward the input, and a is derived from coupure relative to FREQ.
    /// </summary>
    static void passe_bas(float[] d, int n, float coupure)
    {
        float a = 1 - J.expf_(-J.TAU * coupure / FREQ), y = 0;
        for (int i = 0; i < n; i++) { y += a * (d[i] - y); d[i] = y; }
    }
    /// <summary>
    /// Finds the peak absolute value and scales every sample so that peak becomes crete. The 0.0001
    /// floor keeps a silent buffer from dividing by zero. Example: a peak of 2.5 with crete 0.8
    /// scales by 0.32.
    /// </summary>
    static void normaliser(float[] d, int n, float crete)
    {
        float m = 0.0001f;
        for (int i = 0; i < n; i++) m = J.maxf(m, J.absf(d[i]));
        for (int i = 0; i < n; i++) d[i] *= crete / m;
    }

    // Karplus-Strong : corde pincee de hauteur voulue.
    static float[] pincer(float f, float duree, float brillance, ref int n)
    {
        // The output buffer and n are sized from duree. The pitch comes only from the ring length
        // m.
        float[] y = nouveau(duree, ref n);
        // m is truncated, so the real pitch is FREQ / m. For 146.83 Hz, m = 300 and the note
        // sounds at 147 Hz. f must stay low enough that m is at least 1.
        int m = (int)(FREQ / f);
        float[] ring = new float[m];
        for (int i = 0; i < m; i++) ring[i] = bruit();
        // Filtering the initial noise sets the brightness of the attack. With brillance 0.4 the
        // cutoff is 4400 Hz.
        passe_bas(ring, m, 2000 + 6000 * brillance);
        int k = 0, h = 0;
        while (k < n)
        {
            int k1 = (h + 1) % m;
            float v = ring[h];
            // Each slot is replaced by the sum of itself and its neighbour times 0.4985, which is
            // an average with 0.997 gain. The loss on every trip round the ring makes the note die
            // away.
            ring[h] = (ring[h] + ring[k1]) * 0.4985f;
            y[k] = v; k++; h = (h + 1) % m;
        }
        return y;
    }

    /// <summary>
    /// Builds every effect and music note once, at startup. The blocks share n through nouveau's
    /// ref, so each block must use n before the next block's nouveau overwrites it.
    /// </summary>
    static void synthetiser()
    {
        int n = 0;
        { // sons[0] : tir
            float[] d = nouveau(0.45f, ref n);
            float ph = 0;
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                // The frequency sweeps down from its start and settles toward 70 Hz. ph
                // accumulates TAU * f / FREQ per sample, so the pitch changes without phase jumps.
                float f = 150 * J.expf_(-t * 6) + 70;
                ph += J.TAU * f / FREQ;
                d[i] = J.sinf_(ph) * env(t, 0.002f, 0.07f) * 0.9f + bruit() * env(t, 0.01f, 0.12f) * 0.25f;
            }
            // The second nouveau call gives n the same value again, so d and noise line up sample
            // for sample.
            float[] noise = nouveau(0.45f, ref n);
            for (int i = 0; i < n; i++) noise[i] = bruit();
            passe_bas(noise, n, 1800);
            for (int i = 0; i < n; i++) { float t = i / (float)FREQ; d[i] += noise[i] * env(t, 0.03f, 0.12f) * 1.2f; }
            normaliser(d, n, 0.8f);
            sons[0] = new Echantillon(d, n);
            // volee : 3 tirs echelonnes
            int n2 = 0;
            float[] v = nouveau(0.6f, ref n2);
            for (int salve = 0; salve < 3; salve++)
            {
                int dec = salve * 2600;
                // The bounds keep reads inside the shot and writes inside the 0.6 s volley buffer.
                // sons[0] must already be set at this point.
                for (int i = 0; i + dec < n2 && i < n; i++) v[i + dec] += sons[0].d[i] * (1 - 0.15f * salve);
            }
            normaliser(v, n2, 0.85f);
            sons[16] = new Echantillon(v, n2);
        }
        { // sons[1] : impact
            float[] d = nouveau(0.2f, ref n);
            float ph = 0;
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                // Frequency falls from 95 Hz at 40 Hz per second, so it reaches 87 Hz at the end
                // of the 0.2 s sample.
                ph += J.TAU * (95 - 40 * t) / FREQ;
                d[i] = J.sinf_(ph) * env(t, 0.001f, 0.05f) + bruit() * env(t, 0.0005f, 0.012f) * 0.6f;
            }
            passe_bas(d, n, 2500);
            normaliser(d, n, 0.8f);
            sons[1] = new Echantillon(d, n);
        }
        { // sons[2] : toc de touche
            float[] d = nouveau(0.16f, ref n);
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                // Two sine partials at 320 and 710 Hz under a fast envelope, plus a much shorter
                // noise click for the attack.
                d[i] = (J.sinf_(J.TAU * 320 * t) * 0.7f + J.sinf_(J.TAU * 710 * t) * 0.4f) * env(t, 0.0005f, 0.03f) + bruit() * env(t, 0.0003f, 0.006f) * 0.5f;
            }
            normaliser(d, n, 0.7f);
            sons[2] = new Echantillon(d, n);
        }
        { // sons[3] : cassure
            float[] d = nouveau(0.14f, ref n);
            for (int i = 0; i < n; i++) { float t = i / (float)FREQ; d[i] = bruit() * env(t, 0.008f, 0.035f); }
            passe_bas(d, n, 900);
            normaliser(d, n, 0.6f);
            sons[3] = new Echantillon(d, n);
        }
        { // sons[4] : feuilles d'ephe
            float[] d = nouveau(0.45f, ref n);
            for (int s = 0; s < 3; s++)
            {
                // Three strikes start 0.07 s apart, at sample 0, 3087 and 6174. Each gets a random
                // pitch between 2100 + 700 * s and 300 Hz higher, plus a partial at 2.76 times
                // that pitch.
                int st = (int)(s * 0.07f * FREQ);
                float f = 2100 + 700 * s + 300 * alea01();
                for (int i = 0; i + st < n; i++)
                {
                    float t = i / (float)FREQ;
                    d[i + st] += (J.sinf_(J.TAU * f * t) + 0.5f * J.sinf_(J.TAU * f * 2.76f * t)) * env(t, 0.0005f, 0.06f);
                }
            }
            normaliser(d, n, 0.55f);
            sons[4] = new Echantillon(d, n);
        }
        { // sons[5] : arachneen : frottement + bourdonnement
            float[] d = nouveau(0.35f, ref n);
            for (int i = 0; i < n; i++) { float t = i / (float)FREQ; d[i] = bruit() * env(t, 0.04f, 0.08f) * 0.6f; }
            passe_bas(d, n, 3000);
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                // The buzz only starts at 0.12 s, and its own envelope is timed from that point.
                if (t > 0.12f) d[i] += J.sinf_(J.TAU * 2600 * (t - 0.12f)) * env(t - 0.12f, 0.001f, 0.08f) * 0.4f;
            }
            normaliser(d, n, 0.5f);
            sons[5] = new Echantillon(d, n);
        }
        { // sons[6] : JUSTICE : les 4 notes serenite
            float[] d = nouveau(1.8f, ref n);
            float[] notes1 = { 587.3f, 740, 880, 1174.7f };
            for (int s = 0; s < 4; s++)
            {
                // Four notes start 0.12 s (5292 samples) apart. Each adds partials at 1, 2 and
                // 3.01 times its frequency, and all keep ringing under one long envelope until the
                // buffer ends.
                int st = (int)(s * 0.12f * FREQ);
                for (int i = 0; i + st < n; i++)
                {
                    float t = i / (float)FREQ;
                    float f = notes1[s];
                    d[i + st] += (J.sinf_(J.TAU * f * t) + 0.4f * J.sinf_(J.TAU * f * 2 * t) + 0.25f * J.sinf_(J.TAU * f * 3.01f * t)) * env(t, 0.003f, 0.5f);
                }
            }
            normaliser(d, n, 0.6f);
            sons[6] = new Echantillon(d, n);
        }
        { // sons[7] : differe
            float[] d = nouveau(0.7f, ref n);
            for (int s = 0; s < 3; s++)
            {
                int st = (int)(s * 0.2f * FREQ);
                float ph = 0;
                // Each of the three chirps is cut after 7056 samples (0.16 s). The chirps start
                // 0.2 s apart, so they do not overlap.
                for (int i = 0; i + st < n && i < 7056; i++)
                {
                    float t = i / (float)FREQ;
                    ph += J.TAU * (180 + 260 * t + 30 * J.sinf_(t * 90)) / FREQ;
                    d[i + st] += J.sinf_(ph) * env(t, 0.01f, 0.05f);
                }
            }
            passe_bas(d, n, 1200);
            normaliser(d, n, 0.6f);
            sons[7] = new Echantillon(d, n);
        }
        { // sons[8] : deboitee de fleche
            float[] d = nouveau(0.04f, ref n);
            for (int i = 0; i < n; i++)
            { float t = i / (float)FREQ; d[i] = J.sinf_(J.TAU * 1800 * t) * env(t, 0.0005f, 0.006f); }
            normaliser(d, n, 0.4f);
            sons[8] = new Echantillon(d, n);
        }
        { // sons[9] : violon du chat
            float[] d = nouveau(0.5f, ref n);
            float ph = 0;
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                float f = 170 + 220 * t + 25 * J.sinf_(t * 60);
                // Here ph counts cycles rather than radians, so 2 * frac(ph) - 1 is a rising
                // sawtooth in [-1, 1). The later blocks use the same form.
                ph += f / FREQ;
                float saw = 2 * (ph - J.floorf_(ph)) - 1;
                d[i] = (saw * 0.7f + bruit() * 0.3f) * env(t, 0.02f, 0.18f);
            }
            passe_bas(d, n, 1500);
            normaliser(d, n, 0.6f);
            sons[9] = new Echantillon(d, n);
        }
        { // sons[10] : violon du lapin
            float[] d = nouveau(0.35f, ref n);
            float ph = 0, b0 = 0, b1 = 0;
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                float f = 130 - 40 * t + 12 * J.sinf_(t * 45);
                ph += f / FREQ;
                float saw = 2 * (ph - J.floorf_(ph)) - 1 + bruit() * 0.2f;
                // b0 and b1 form a two-integrator state-variable filter: b1 is the low-pass output
                // fed to d, and k2 sets the damping through the b1 feedback.
                float k = 0.07408745f, k2 = 0.4f;
                b0 += k * (saw - b0 - b1 * k2);
                b1 += k * b0;
                d[i] = b1 * env(t, 0.015f, 0.12f);
            }
            normaliser(d, n, 0.6f);
            sons[10] = new Echantillon(d, n);
        }
        { // sons[11] : cor brochet
            float[] d = nouveau(0.8f, ref n);
            float ph = 0;
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                float f = 210 * J.expf_(-t * 1.6f) + 60;
                ph += f / FREQ;
                float saw = 2 * (ph - J.floorf_(ph)) - 1;
                d[i] = (saw * 0.8f + bruit() * 0.2f) * env(t, 0.02f, 0.3f);
            }
            passe_bas(d, n, 1100);
            normaliser(d, n, 0.6f);
            sons[11] = new Echantillon(d, n);
        }
        { // sons[12] : tambour
            float[] d = nouveau(0.3f, ref n);
            float ph = 0;
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                ph += J.TAU * (140 - 60 * t) / FREQ;
                d[i] = J.sinf_(ph) * env(t, 0.003f, 0.06f) + bruit() * env(t, 0.001f, 0.02f) * 0.7f;
            }
            passe_bas(d, n, 1600);
            normaliser(d, n, 0.7f);
            sons[12] = new Echantillon(d, n);
        }
        { // sons[13] : Crac'Haam
            float[] d = nouveau(0.6f, ref n);
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                d[i] = bruit() * env(t, 0.0005f, 0.015f)
                    + (J.sinf_(J.TAU * 1870 * t) * 0.5f + J.sinf_(J.TAU * 2790 * t) * 0.35f + J.sinf_(J.TAU * 4100 * t) * 0.2f) * env(t, 0.001f, 0.12f);
            }
            normaliser(d, n, 0.65f);
            sons[13] = new Echantillon(d, n);
        }
        { // sons[14] : musique de fin
            float[] d = nouveau(1.4f, ref n);
            // Three three-note chords, played one after another at 0, 0.28 and 0.56 s. Each voice
            // is a sawtooth at the chord frequency.
            float[,] ac = { { 293.7f, 370, 440 }, { 392, 493.9f, 587.3f }, { 293.7f, 440, 587.3f } };
            float[] start = { 0, 0.28f, 0.56f }, durs = { 0.26f, 0.26f, 0.8f };
            for (int a = 0; a < 3; a++)
            {
                for (int v = 0; v < 3; v++)
                {
                    float ph = 0;
                    // Each voice runs for its duration plus 0.3 s of release, but i < n cuts the
                    // last chord at the end of the 1.4 s buffer.
                    for (int i = (int)(start[a] * FREQ), k = 0; i < n && k < (int)((durs[a] + 0.3f) * FREQ); i++, k++)
                    {
                        float t = k / (float)FREQ;
                        ph += ac[a, v] / FREQ;
                        float saw = 2 * (ph - J.floorf_(ph)) - 1;
                        // While held, the level ramps up over 0.02 s, reaching 1 at 0.02 s. After
                        // durs[a] the release term takes over from 1.
                        float en = t < durs[a] ? J.minf(1, t / 0.02f) : J.expf_(-(t - durs[a]) / 0.08f);
                        d[i] += saw * en * 0.3f;
                    }
                }
            }
            passe_bas(d, n, 2200);
            normaliser(d, n, 0.55f);
            sons[14] = new Echantillon(d, n);
        }
        { // sons[15] : pas dans la neige
            float[] d = nouveau(0.25f, ref n);
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                d[i] = bruit() * env(t, 0.02f, 0.05f) * 0.7f + J.sinf_(J.TAU * 3100 * t) * env(t, 0.001f, 0.03f) * 0.3f;
            }
            passe_bas(d, n, 4000);
            normaliser(d, n, 0.45f);
            sons[15] = new Echantillon(d, n);
        }
        { // sons[17] : pleurs
            float[] p = nouveau(0.55f, ref n);
            float ph = 0;
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                // Two stages. Before 0.3 s the pitch wobbles around 85 Hz. After that it falls
                // from 260 Hz at 300 Hz per second, reaching 185 Hz at 0.55 s. The mix and the
                // envelope switch at the same point.
                float f = t < 0.3f ? 85 + 10 * J.sinf_(t * 70) : 260 - 300 * (t - 0.3f);
                ph += f / FREQ;
                float saw = 2 * (ph - J.floorf_(ph)) - 1;
                p[i] = (saw * (t < 0.3f ? 0.5f : 0.9f) + bruit() * (t < 0.3f ? 0.5f : 0.2f)) * (t < 0.3f ? env(t, 0.03f, 0.3f) : env(t - 0.3f, 0.005f, 0.08f));
            }
            passe_bas(p, n, 1400);
            normaliser(p, n, 0.6f);
            sons[17] = new Echantillon(p, n);
        }
        { // sons[18] : ronronnement
            float[] r = nouveau(0.6f, ref n);
            float phr = 0;
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                // Pitch glides down from 1100 Hz toward a floor of 200 Hz, with a second harmonic
                // at 0.3 of the level.
                float fr = 900 * J.expf_(-t * 3) + 200;
                phr += J.TAU * fr / FREQ;
                r[i] = (J.sinf_(phr) + 0.3f * J.sinf_(phr * 2)) * env(t, 0.01f, 0.18f);
            }
            passe_bas(r, n, 2500);
            normaliser(r, n, 0.5f);
            sons[18] = new Echantillon(r, n);
        }
        { // sons[19] : jappement
            float[] d = nouveau(0.32f, ref n);
            float ph = 0, b0 = 0, b1 = 0;
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                float f = 125 - 30 * t;
                ph += f / FREQ;
                float saw = 2 * (ph - J.floorf_(ph)) - 1 + bruit() * 0.35f;
                float k = 0.09973311f, k2 = 0.5f;
                b0 += k * (saw - b0 - b1 * k2);
                b1 += k * b0;
                d[i] = b1 * env(t, 0.01f, 0.1f);
            }
            normaliser(d, n, 0.6f);
            sons[19] = new Echantillon(d, n);
        }
        { // sons[20] : AUOOU (lapin geant)
            float[] d = nouveau(0.9f, ref n);
            float ph = 0, b0 = 0, b1 = 0;
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                float f = 150 * J.expf_(-t * 1.2f) + 55;
                ph += f / FREQ;
                float saw = 2 * (ph - J.floorf_(ph)) - 1 + bruit() * 0.2f;
                float k = 0.08548552f, k2 = 0.5f;
                b0 += k * (saw - b0 - b1 * k2);
                b1 += k * b0;
                d[i] = b1 * env(t, 0.02f, 0.35f);
            }
            normaliser(d, n, 0.6f);
            sons[20] = new Echantillon(d, n);
        }
        { // sons[21] : grillons
            float[] d = nouveau(0.4f, ref n);
            for (int k = 0; k < 6; k++)
            {
                // Six chirps start 0.05 s apart, each shifted up to 0.02 s later at random and
                // capped at 3000 samples.
                int st = (int)((k * 0.05f + 0.02f * alea01()) * FREQ);
                float f = 900 + 900 * alea01();
                for (int i = 0; i + st < n && i < 3000; i++)
                {
                    float t = i / (float)FREQ;
                    d[i + st] += (J.sinf_(J.TAU * f * t) * 0.6f + bruit() * 0.5f) * env(t, 0.0003f, 0.012f);
                }
            }
            passe_bas(d, n, 5000);
            normaliser(d, n, 0.55f);
            sons[21] = new Echantillon(d, n);
        }
        { // sons[22] : criquets
            float[] d = nouveau(0.9f, ref n);
            for (int k = 0; k < 22; k++)
            {
                // Raising alea01 to the power 1.4 clusters the start times toward the beginning of
                // the 0.6 s window.
                int st = (int)(0.6f * J.powf_(alea01(), 1.4f) * FREQ);
                float f = 500 + 1400 * alea01();
                for (int i = 0; i + st < n && i < 3500; i++)
                {
                    float t = i / (float)FREQ;
                    // Later chirps are quieter: the factor 1 - k / 30 goes from 1 at k = 0 down to
                    // 0.3 at k = 21.
                    d[i + st] += (J.sinf_(J.TAU * f * t) * 0.5f + bruit() * 0.5f) * env(t, 0.0003f, 0.015f) * (1 - k / 30f);
                }
            }
            passe_bas(d, n, 4500);
            normaliser(d, n, 0.6f);
            sons[22] = new Echantillon(d, n);
        }
        { // sons[23] : douce chanson
            float[] d = nouveau(0.35f, ref n);
            float b0 = 0, b1 = 0;
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                // The clamp holds t / 0.3 at 1 after 0.3 s, so the centre-frequency curve and the
                // envelope factor keep their 0.3 s values to the end of the buffer.
                float f = 600 + 2200 * J.sinf_(J.PI * J.clampf(t / 0.3f, 0, 1));
                float k = J.TAU * f / FREQ;
                // The filter coefficient is recomputed every sample from f, so the filtered noise
                // follows the frequency curve.
                b0 += k * (bruit() - b0 - b1 * 0.3f);
                b1 += k * b0;
                d[i] = b1 * J.sinf_(J.PI * J.clampf(t / 0.3f, 0, 1));
            }
            normaliser(d, n, 0.45f);
            sons[23] = new Echantillon(d, n);
        }
        { // sons[24] : stridulation
            float[] d = nouveau(0.5f, ref n);
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                d[i] = bruit() * env(t, 0.0003f, 0.01f) * 0.8f + (J.sinf_(J.TAU * 620 * t) * 0.5f + J.sinf_(J.TAU * 1490 * t) * 0.4f + J.sinf_(J.TAU * 2300 * t) * 0.25f) * env(t, 0.001f, 0.14f);
            }
            normaliser(d, n, 0.6f);
            sons[24] = new Echantillon(d, n);
        }
        { // sons[25] : coup de tonnerre
            float[] d = nouveau(1.2f, ref n);
            float ph = 0;
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                ph += J.TAU * (55 - 15 * t) / FREQ;
                d[i] = J.sinf_(ph) * env(t, 0.003f, 0.3f) + bruit() * env(t, 0.001f, 0.12f) * 0.9f;
            }
            passe_bas(d, n, 900);
            normaliser(d, n, 0.85f);
            sons[25] = new Echantillon(d, n);
        }
        { // sons[26] : vent
            float[] d = nouveau(1.6f, ref n);
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                d[i] = bruit() * J.sinf_(J.PI * t / 1.6f) * 0.6f;
            }
            passe_bas(d, n, 900);
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                d[i] += (J.sinf_(2 * J.PI * 220 * t + 3 * J.sinf_(18.849556f * t)) * 0.3f + J.sinf_(2 * J.PI * 330 * t) * 0.2f) * env(t, 0.2f, 0.6f);
            }
            normaliser(d, n, 0.55f);
            sons[26] = new Echantillon(d, n);
        }
        { // sons[27] : bourdonnement de ruche
            float[] d = nouveau(1.4f, ref n);
            float ph = 0, b0 = 0, b1 = 0;
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                float f = 62 + 18 * J.sinf_(t * 3) + 6 * J.sinf_(t * 31);
                ph += f / FREQ;
                float saw = 2 * (ph - J.floorf_(ph)) - 1 + bruit() * 0.6f;
                float k = 0.05414083f;
                b0 += k * (saw - b0 - b1 * 0.35f);
                b1 += k * b0;
                d[i] = b1 * env(t, 0.12f, 0.6f);
            }
            normaliser(d, n, 0.75f);
            sons[27] = new Echantillon(d, n);
        }
        { // sons[28] : declic souris / sons[29] : declic clavier
            float[] d = nouveau(0.1f, ref n);
            for (int i = 0; i < n; i++)
            { float t = i / (float)FREQ; d[i] = (bruit() * 0.7f + J.sinf_(J.TAU * 180 * t) * 0.5f) * env(t, 0.002f, 0.018f); }
            passe_bas(d, n, 2200);
            normaliser(d, n, 0.5f);
            sons[28] = new Echantillon(d, n);
            d = nouveau(0.55f, ref n);
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                // The knock is two low sines plus a noise click. The ring is three higher partials
                // that decay more slowly, and they are mixed at 0.9 and 0.45.
                float coup = (J.sinf_(J.TAU * 90 * t) + 0.5f * J.sinf_(J.TAU * 140 * t)) * env(t, 0.001f, 0.05f)
                    + bruit() * env(t, 0.0005f, 0.012f) * 0.8f;
                float tinte = (J.sinf_(J.TAU * 1320 * t) + 0.6f * J.sinf_(J.TAU * 1980 * t + 0.4f) + 0.35f * J.sinf_(J.TAU * 2970 * t)) * env(t, 0.004f, 0.16f);
                d[i] = coup * 0.9f + tinte * 0.45f;
            }
            normaliser(d, n, 0.85f);
            sons[29] = new Echantillon(d, n);
        }
        { // sons[30] : chant de baleine
            float[] d = nouveau(1.1f, ref n);
            float ph = 0, b0 = 0, b1 = 0;
            for (int i = 0; i < n; i++)
            {
                float t = i / (float)FREQ;
                // The pitch combines a rise of 45 Hz through J.lisser between 0.15 and 0.5 s, a
                // downward drift of 20 Hz per second and a 9 Hz wobble.
                float f = 70 + 45 * J.lisser(0.15f, 0.5f, t) - 20 * t + 9 * J.sinf_(t * 23);
                ph += f / FREQ;
                float saw = 2 * (ph - J.floorf_(ph)) - 1 + bruit() * (0.45f + 0.3f * J.sinf_(t * 40));
                // The filter coefficient moves from 300 Hz toward 550 Hz through J.lisser, and it
                // is recomputed every sample.
                float fc = J.TAU * (300 + 250 * J.lisser(0.1f, 0.5f, t)) / FREQ;
                b0 += fc * (saw - b0 - b1 * 0.4f);
                b1 += fc * b0;
                d[i] = b1 * env(t, 0.08f, 0.45f);
            }
            normaliser(d, n, 0.75f);
            sons[30] = new Echantillon(d, n);
        }
        { // sons[31] : chant de grenouille (ribbit)
            float[] d = nouveau(1.5f, ref n);
            float ph = 0, b0 = 0, b1 = 0;
            for (int i = 0; i < n; i++)
            {
                // u counts 0.26 s segments. su is the segment number and tt the seconds within it.
                // For example, sample 20000 is 0.4535 s, so su = 1 and tt ≈ 0.19.
                float u = i / (float)FREQ / 0.26f, su = (int)u, tt = (u - su) * 0.26f;
                float f = 105 - 6 * su - 25 * tt;
                ph += f / FREQ;
                float saw = 2 * (ph - J.floorf_(ph)) - 1 + bruit() * 0.3f;
                float k = 0.09260931f, k2 = 0.5f;
                b0 += k * (saw - b0 - b1 * k2);
                b1 += k * b0;
                // Only the first five segments croak, covering 1.3 s of the 1.5 s buffer. Each
                // croak is 12% quieter than the one before, and pitch falls by 6 Hz per croak.
                d[i] = su < 5 ? b1 * env(tt, 0.015f, 0.08f) * (1 - 0.12f * su) : 0;
            }
            normaliser(d, n, 0.7f);
            sons[31] = new Echantillon(d, n);
        }
        // notes de musique (pincees Karplus-Strong)
        for (int i = 0; i < 15; i++)
        {
            // Equal-tempered pitch above 146.83 Hz. Index 7 has 12 semitones, giving 293.66 Hz.
            float f = 146.83f * J.powf_(2f, synthetiser_demi_tons[i] / 12);
            // Writes into the existing notes entries rather than replacing them, and pincer sets
            // each entry's n through the ref.
            notes[i].d = pincer(f, 1.6f, 0.4f, ref notes[i].n);
            normaliser(notes[i].d, notes[i].n, 0.5f);
        }
    }

    // ---------------- mixage ----------------
    static void lancer(Echantillon e, float volume, float pan, float vitesse, bool musique)
    {
        // Skips samples that have no data and volumes too low to hear.
        if (e.d == null || volume < 0.003f) return;
        // Picks a slot. The first inactive voice wins at once. If every voice is busy, the one
        // with the largest pos (the furthest into its sample, in samples) is replaced.
        int meilleur = 0; float plus = -1;
        for (int i = 0; i < NB_VOIX; i++)
        {
            if (!voix[i].actif) { meilleur = i; plus = 1e9f; break; }
            if (voix[i].pos > plus) { plus = voix[i].pos; meilleur = i; }
        }
        pan = J.clampf(pan, -1, 1);
        // Effects take the options volume here. Music voices are scaled later in remplir through
        // vol_musique, so a volume change reaches them without restarting them.
        if (!musique) volume *= C_options.reglages.vol_effets;
        // At pan 0 both gain arguments are 0.5, so both sides get equal gain. At pan -1 the right
        // argument is 0 and the sound plays only on the left.
        voix[meilleur] = new Voix(e, 0, vitesse, volume * J.sqrtf_((1 - pan) * 0.5f), volume * J.sqrtf_((1 + pan) * 0.5f), true, musique);
    }
    /// <summary>
    /// Plays centred at normal speed with no distance falloff. Indices outside 0 to 31 are ignored.
    /// </summary>
    public static void son_interface(int s, float volume = 1) { if (s >= 0 && s < 32) lancer(sons[s], volume, 0, 1, false); }
    public static void son_jouer(int s, v3 pos, float volume)
    {
        if (s < 0 || s >= 32) return;
        v3 rel = J.sub3(pos, J.scene.cam_pos);
        float dist = J.len3(rel);
        // Beyond 70 units the sound is dropped entirely rather than played faintly.
        if (dist > 70) return;
        // Gain is 1 up to 2 units away, then falls as 1 / (1 + (dist - 2) / 7). That gives 0.5 at
        // 9 units and about 0.093 at 70.
        float gain = 1 / (1 + J.maxf(0, dist - 2) / 7);
        // A horizontal vector perpendicular to the view direction. The sign of its dot product
        // with the sound's direction chooses the side.
        v3 droite = J.norm3(J.cross3(J.norm3(J.sub3(J.scene.cam_cible, J.scene.cam_pos)), J.V3(0, 1, 0)));
        // Within 0.5 units the sound stays centred, which avoids steering by a very short
        // direction vector. The 0.8 scale keeps some sound in both ears.
        float pan = dist > 0.5f ? J.dot3(J.norm3(rel), droite) * 0.8f : 0;
        // legere variation de hauteur pour la vie
        float vit = (s == 3 || s == 1 || s == 10 || s == 9) ? 0.9f + 0.2f * alea01() : 1;
        lancer(sons[s], volume * gain, pan, vit, false);
    }

    // musique : sequenceur a 4 pas (76 BPM), melodie simple sur 15 notes
    // motifs rythmiques (en temps) : notes du pas
    static float prochaine_note = 1.5f;
    /// <summary>
    /// Plays one step of the melody and sets prochaine_note to that step's length. A step lasts a
    /// whole number of beats or half-beats from musique_suivante_rythmes, and a bar is four steps.
    /// </summary>
    static void musique_suivante()
    {
        // At 76 beats per minute one beat lasts about 0.789 s.
        float pas = 60f / 76f; // un temps
        if (musique_suivante_pas == 0) musique_suivante_motif = (int)(alea01() * 6) % 6;
        float d = musique_suivante_rythmes[musique_suivante_motif, musique_suivante_pas];
        // A zero step ends the bar early, and the next bar starts at once. The recursion only goes
        // one level deep, because the first step of every pattern is nonzero.
        if (d <= 0) { musique_suivante_pas = 0; mesure++; musique_suivante(); return; } // note deja commencee
        // A random melodic step of -2 to 2. A 0 is turned into ±1, so the melody moves on every
        // note except during resolution.
        int deg = (int)(alea01() * 5) - 2; // marche melodique : -2..2
        if (deg == 0) deg = alea01() < 0.5f ? 1 : -1;
        // In the last bar of every four, steps 2 and 3 move one step toward index 7, or stay put
        // when already there.
        if (mesure % 4 == 3 && musique_suivante_pas >= 2) deg = degre > 7 ? -1 : degre < 7 ? 1 : 0; // resolution
        // Clamping to 3..13 keeps the index valid for notes. The top entry, 14, is never chosen.
        degre = (int)J.clampf(degre + deg, 3, 13);
        lancer(notes[degre], 0.55f, -0.2f, 1, true);
        // At the start of each bar a softer bass note sounds from the lower seven entries. For an
        // index of 7 to 13 it is the same scale note an octave down; for example, index 9 (15
        // semitones) gives 2 (3 semitones).
        if (musique_suivante_pas == 0) lancer(notes[degre % 7], 0.32f, 0.3f, 1, true); // basse douce 1 temps
        // The delay is set rather than added to, so any lateness from a slow frame is dropped.
        prochaine_note = d * pas;
        if (++musique_suivante_pas >= 4) { musique_suivante_pas = 0; mesure++; }
    }

    /// <summary>
    /// Writes n stereo frames as interleaved left/right shorts, so sortie needs at least 2n
    /// entries. Voices, drone, wind, drops, echo, birds and crackle are summed per frame, then
    /// limited.
    /// </summary>
    static void remplir(short[] sortie, int n)
    {
        // Distance to the nearest of three fixed ground points, computed once per call. In an
        // instance it is 99, so the crackle branch (under 30) never runs there.
        float d_maison = C_instance.en_instance ? 99 :
            J.minf(J.minf(J.dist2d(J.archer.pos.x, J.archer.pos.z, 160, 124),
                J.dist2d(J.archer.pos.x, J.archer.pos.z, -224, -104)),
                J.dist2d(J.archer.pos.x, J.archer.pos.z, 170, -835)); // distance a la maison la plus proche
        for (int k = 0; k < n; k++)
        {
            float sg = 0, sd = 0;
            for (int i = 0; i < NB_VOIX; i++)
            {
                // Voix is a class, so clearing actif on v also clears it in the voix slot itself.
                Voix v = voix[i];
                if (!v.actif) continue;
                int p = (int)v.pos;
                // A voice stops at n - 1, so the read of p + 1 below always stays inside the
                // buffer.
                if (p >= v.e.n - 1) { v.actif = false; continue; }
                // Linear interpolation between neighbours. At pos 10.25 the output is 0.75 * d[10]
                // + 0.25 * d[11].
                float fr = v.pos - p, s = v.e.d[p] * (1 - fr) + v.e.d[p + 1] * fr;
                float gm = v.musique ? vol_musique * 0.55f : 1;
                sg += s * v.g * gm; sd += s * v.d * gm;
                v.pos += v.vitesse;
            }
            // bourdon (trois sinus lents, plus grave sous terre)
            if (vol_musique > 0.001f)
            {
                // Underground the drone pitch drops by up to half; when caverne is 1, 110 Hz
                // becomes 55 Hz.
                float coul = 1 - caverne * 0.5f, bourd = 0;
                for (int b = 0; b < 3; b++)
                {
                    bourdon_ph[b] += J.TAU * remplir_fr[b] * coul / FREQ;
                    if (bourdon_ph[b] > J.TAU) bourdon_ph[b] -= J.TAU;
                    bourd += J.sinf_(bourdon_ph[b]) * (b == 1 ? 0.5f : 0.7f);
                }
                // Drone level goes from 0.035 on the surface to 0.065 underground, times the music
                // volume. It also swells slowly between 0.5 and 1 as t_musique advances.
                bourd *= (0.035f + 0.03f * caverne) * vol_musique * (0.75f + 0.25f * J.sinf_(t_musique * 0.4f));
                sg += bourd; sd += bourd;
            }
            // vent (plus fort sous terre)
            vent_lp += (0.002f - 0.0015f * caverne) * (bruit() - vent_lp);
            float ve = vent_lp * (0.55f + 0.9f * caverne) * (0.6f + 0.4f * J.sinf_(vent_mod));
            sg += ve; sd += ve * 0.9f;
            // goutte d'eau
            float gg = 0, gdr = 0;
            if (goutte_t >= 0)
            {
                float tg = goutte_t;
                goutte_ph += J.TAU * goutte_f * (1 + 1.2f * J.expf_(-tg * 40)) / FREQ;
                float so = J.sinf_(goutte_ph) * env(tg, 0.001f, 0.05f) * 0.06f;
                // Linear pan: goutte_pan -1 puts the whole drop on the left and +1 on the right.
                gg += so * (1 - goutte_pan) * 0.5f; gdr += so * (1 + goutte_pan) * 0.5f;
                goutte_t += 1 / (float)FREQ;
                // Resetting to -1 marks the drop as finished, which lets son_maj schedule the next
                // one.
                if (goutte_t > 0.3f) goutte_t = -1;
            }
            // reverberation stereo de la grotte
            float eg = echo_g[echo_i], ed = echo_d[echo_i];
            // Ping-pong delay. Each channel's echo is fed back into the other side at 0.45, so
            // repeats alternate sides and shrink every ECHO samples. Only the drop enters the
            // delay line; every other sound stays dry.
            echo_g[echo_i] = gg + ed * 0.45f; echo_d[echo_i] = gdr + eg * 0.45f;
            echo_i = (echo_i + 1) % ECHO;
            sg += gg + eg * 0.6f; sd += gdr + ed * 0.6f;
            // oiseaux (surface seulement)
            if (oiseau_t >= 0 && caverne < 0.5f)
            {
                float tt = oiseau_t;
                // A fast 25% warble, plus a ramp that raises the pitch by up to 40% six times a
                // second.
                float f = oiseau_f * (1 + 0.25f * J.sinf_(tt * 55)) * (1 + 0.4f * (tt * 6 - J.floorf_(tt * 6)));
                oiseau_ph += J.TAU * f / FREQ;
                // The chirp's envelope rises and falls over 0.5 s and is modulated between 0.5 and
                // 1.
                float en = J.sinf_(J.PI * J.clampf(tt / 0.5f, 0, 1)) * (0.5f + 0.5f * J.sinf_(tt * 38));
                float so = J.sinf_(oiseau_ph) * en * 0.035f;
                sg += so * (1 - oiseau_pan) * 0.5f; sd += so * (1 + oiseau_pan) * 0.5f;
                oiseau_t += 1 / (float)FREQ;
                if (oiseau_t > 0.5f) oiseau_t = -1;
            }
            // crepitement de feu de camp pres des maisons
            if (d_maison < 30)
            {
                // The crackle level decays by 0.995 per sample. A new pop with a random level
                // below 0.4 fires with probability 0.0004 per sample, about 17.6 times a second at
                // FREQ.
                crepitement *= 0.995f;
                if (alea01() < 0.0004f) crepitement = 0.4f * alea01();
                // The level fades linearly with distance, from full at a house to zero at 30
                // units.
                float f = bruit() * crepitement * (1 - d_maison / 30) * 0.5f;
                sg += f; sd += f;
            }
            // limiteur doux
            sg = sg / (1 + J.absf(sg) * 0.6f); sd = sd / (1 + J.absf(sd) * 0.6f);
            // Scaling by 26000 puts 0.625 at 16250. The clamp catches peaks above 32767 from
            // inputs greater than about 3.4 in size.
            sortie[k * 2] = (short)J.clampf(sg * 26000f, -32767, 32767);
            sortie[k * 2 + 1] = (short)J.clampf(sd * 26000f, -32767, 32767);
        }
    }

    /// <summary>
    /// All buffers are synthesized before the audio output is opened.
    /// </summary>
    public static void son_init()
    {
        synthetiser();
        J.plat_audio_ouvrir(FREQ);
    }
    /// <summary>
    /// Per-frame update: advances the timers and smoothed levels, schedules notes, drops and birds,
    /// then calls J.plat_audio_pomper with remplir.
    /// </summary>
    public static void son_maj(float dt)
    {
        // Capping dt at 0.1 s limits how far the fades and countdowns jump after a stall.
        if (dt > 0.1f) dt = 0.1f;
        t_musique += dt; vent_mod += dt * 0.23f;
        // The easing step is min(1, dt * 1.5). At 60 frames per second that is 0.025 per frame.
        vol_musique = J.lerpf(vol_musique, musique_active ? C_options.reglages.vol_musique : 0, J.minf(1, dt * 1.5f));
        caverne = J.lerpf(caverne, C_instance.en_instance ? 1 : 0, J.minf(1, dt * 2f));
        // In an instance, or with music off, prochaine_note is frozen. At most one note is played
        // per frame.
        if (musique_active && !C_instance.en_instance)
        {
            prochaine_note -= dt;
            if (prochaine_note <= 0) musique_suivante();
        }
        // gouttes d'eau sous terre
        if (C_instance.en_instance)
        {
            prochaine_goutte -= dt;
            // A new drop starts only after the previous one has finished. The next one comes 0.6
            // to 3.1 s later, at 900 to 1800 Hz, panned within ±0.9.
            if (prochaine_goutte <= 0 && goutte_t < 0)
            {
                prochaine_goutte = 0.6f + 2.5f * alea01();
                goutte_t = 0; goutte_f = 900 + 900 * alea01(); goutte_ph = 0; goutte_pan = bruit() * 0.9f;
            }
        }
        t_oiseau -= dt;
        // Birds are scheduled even underground, every 3 to 9 s. remplir only plays them while
        // caverne is below 0.5.
        if (t_oiseau <= 0 && oiseau_t < 0)
        {
            t_oiseau = 3 + 6 * alea01();
            oiseau_t = 0; oiseau_f = 2600 + 1800 * alea01(); oiseau_pan = bruit() * 0.8f;
        }
        J.plat_audio_pomper(remplir);
    }
}
