// Stand-in du moteur Unity (ce n'est pas Unity) : encodage PNG et JPEG des textures en mémoire.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	internal static class Images
	{
		static readonly uint[] table_crc = creer_crc();
		static uint[] creer_crc()
		{
			var t = new uint[256];
			for (uint n = 0; n < 256; n++) { uint c = n; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1; t[n] = c; }
			return t;
		}
		static void morceau(Stream s, string type, byte[] d)
		{
			byte[] t = System.Text.Encoding.ASCII.GetBytes(type);
			ecrire32(s, (uint)d.Length); s.Write(t); s.Write(d);
			uint c = 0xFFFFFFFFu;
			foreach (byte b in t) c = table_crc[(c ^ b) & 0xFF] ^ (c >> 8);
			foreach (byte b in d) c = table_crc[(c ^ b) & 0xFF] ^ (c >> 8);
			ecrire32(s, c ^ 0xFFFFFFFFu);
		}
		static void ecrire32(Stream s, uint v) { s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v); }

		// PNG RGBA 8 bits ; la ligne 0 de la texture est en bas de l'image.
		internal static byte[] png(int l, int h, Color32[] px)
		{
			var brut = new MemoryStream();
			for (int y = h - 1; y >= 0; y--)
			{
				brut.WriteByte(0);
				for (int x = 0; x < l; x++) { Color32 c = px[y * l + x]; brut.WriteByte(c.r); brut.WriteByte(c.g); brut.WriteByte(c.b); brut.WriteByte(c.a); }
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Fastest, true)) { brut.Position = 0; brut.CopyTo(zs); }
			var s = new MemoryStream();
			s.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ent = new MemoryStream();
			ecrire32(ent, (uint)l); ecrire32(ent, (uint)h);
			ent.Write(new byte[] { 8, 6, 0, 0, 0 });
			morceau(s, "IHDR", ent.ToArray());
			morceau(s, "IDAT", z.ToArray());
			morceau(s, "IEND", new byte[0]);
			return s.ToArray();
		}

		// JPEG de base en niveaux de gris : chaque bloc 8×8 garde sa luminance moyenne (DC seul).
		internal static byte[] jpg(int l, int h, Color32[] px)
		{
			// Unlike Unity's EncodeToJPG, which keeps colour and per-pixel detail, this encoder
			// writes one grey level per 8×8 block, so a decoded image shows flat grey squares.
			var s = new MemoryStream();
			void M(int a, int b) { s.WriteByte((byte)a); s.WriteByte((byte)b); }
			void L(int n) { s.WriteByte((byte)(n >> 8)); s.WriteByte((byte)n); }
			M(0xFF, 0xD8);
			M(0xFF, 0xDB); L(67); s.WriteByte(0); for (int i = 0; i < 64; i++) s.WriteByte(8);
			M(0xFF, 0xC0); L(11); s.WriteByte(8); L(h); L(l); s.WriteByte(1); s.WriteByte(1); s.WriteByte(0x11); s.WriteByte(0);
			byte[] bits_dc = { 0, 1, 5, 1, 1, 1, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0 };
			M(0xFF, 0xC4); L(31); s.WriteByte(0x00); s.Write(bits_dc); for (int i = 0; i < 12; i++) s.WriteByte((byte)i);
			M(0xFF, 0xC4); L(20); s.WriteByte(0x10); s.WriteByte(1); s.Write(new byte[15]); s.WriteByte(0);
			M(0xFF, 0xDA); L(8); s.WriteByte(1); s.WriteByte(1); s.WriteByte(0x00); s.WriteByte(0); s.WriteByte(63); s.WriteByte(0);
			// codes canoniques de la table DC
			var code = new int[12]; var lg = new int[12];
			for (int k = 0, c = 0, n = 1; n <= 16; n++, c <<= 1) for (int j = 0; j < bits_dc[n - 1]; j++, k++) { code[k] = c++; lg[k] = n; }
			int acc = 0, nb = 0;
			void B(int v, int n)
			{
				for (int i = n - 1; i >= 0; i--)
				{
					acc = (acc << 1) | ((v >> i) & 1);
					if (++nb == 8) { s.WriteByte((byte)acc); if (acc == 0xFF) s.WriteByte(0); acc = 0; nb = 0; }
				}
			}
			int prec = 0;
			for (int by = 0; by < (h + 7) / 8; by++)
				for (int bx = 0; bx < (l + 7) / 8; bx++)
				{
					float somme = 0; int n = 0;
					for (int j = 0; j < 8; j++)
						for (int i = 0; i < 8; i++)
						{
							int x = Math.Min(bx * 8 + i, l - 1), y = h - 1 - Math.Min(by * 8 + j, h - 1);
							Color32 c = px[y * l + x];
							somme += 0.299f * c.r + 0.587f * c.g + 0.114f * c.b; n++;
						}
					int dc = (int)MathF.Round(somme / n - 128f);
					int diff = dc - prec; prec = dc;
					int cat = 0; for (int a = Math.Abs(diff); a > 0; a >>= 1) cat++;
					B(code[cat], lg[cat]);
					if (cat > 0) B(diff > 0 ? diff : diff + (1 << cat) - 1, cat);
					B(0, 1);   // fin de bloc
				}
			if (nb > 0) B(0x7F, 8 - nb);
			M(0xFF, 0xD9);
			return s.ToArray();
		}
	}
}
