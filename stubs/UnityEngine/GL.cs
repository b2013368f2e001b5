// Stand-in du moteur Unity (ce n'est pas Unity) : GL, le tracé immédiat. Il garde et compte ce qu'on
// lui donne (tracés, sommets, dernière couleur et coordonnée, matrice de pixels) ; rien n'est dessiné.
namespace UnityEngine
{
	public static class GL
	{
		public const int QUADS = 7;
		public static int traces, sommets, pile, mode = -1;
		public static bool pixels;
		public static Color couleur = UnityEngine.Color.white;
		public static Vector2 coord;
		public static Vector3 dernier;
		public static Material materiau;
		public static void PushMatrix() { pile++; }
		public static void PopMatrix() { pile--; pixels = false; }
		public static void LoadPixelMatrix() { pixels = true; }
		public static void Begin(int m) { mode = m; }
		public static void End() { if (mode >= 0) traces++; mode = -1; }
		public static void Color(Color c) { couleur = c; }
		public static void TexCoord2(float u, float v) { coord = new Vector2(u, v); }
		public static void Vertex3(float x, float y, float z) { dernier = new Vector3(x, y, z); sommets++; }
	}
}
