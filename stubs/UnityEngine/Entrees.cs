// Stand-in du moteur Unity (ce n'est pas Unity) : le paquet Input System.
// Clavier et souris existent et ne lisent « rien d'appuyé » ; les pilotes du jeu remplissent J.plat.
using System;
using UnityEngine.InputSystem.Controls;

namespace UnityEngine.InputSystem
{
	// Touches à leur place physique sur un clavier américain.
	public enum Key
	{
		None, Space, Enter, Tab, Backquote, Quote, Semicolon, Comma, Period, Slash, Backslash, LeftBracket, RightBracket,
		Minus, Equals, A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Digit1, Digit2, Digit3, Digit4, Digit5, Digit6, Digit7, Digit8, Digit9, Digit0,
		LeftShift, RightShift, LeftAlt, RightAlt, AltGr = RightAlt, LeftCtrl, RightCtrl, LeftMeta, RightMeta, ContextMenu,
		Escape, LeftArrow, RightArrow, UpArrow, DownArrow, Backspace, PageDown, PageUp, Home, End, Insert, Delete, CapsLock,
		NumLock, PrintScreen, ScrollLock, Pause, NumpadEnter, NumpadDivide, NumpadMultiply, NumpadPlus, NumpadMinus,
		NumpadPeriod, NumpadEquals, Numpad0, Numpad1, Numpad2, Numpad3, Numpad4, Numpad5, Numpad6, Numpad7, Numpad8, Numpad9,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, OEM1, OEM2, OEM3, OEM4, OEM5
	}

	public class Keyboard
	{
		/// <summary>
		/// Always an instance in this stub, unlike the Input System, where current is null until a
		/// keyboard device exists.
		/// </summary>
		public static Keyboard current { get; } = new Keyboard();
		readonly KeyControl[] touches;
		public event Action<char> onTextInput;
		Keyboard()
		{
			touches = new KeyControl[Enum.GetValues(typeof(Key)).Length + 8];
			foreach (Key k in Enum.GetValues(typeof(Key))) touches[(int)k] = new KeyControl(k);
		}
		public KeyControl this[Key k] => touches[(int)k];
		public KeyControl leftShiftKey => this[Key.LeftShift];
		public KeyControl rightShiftKey => this[Key.RightShift];
	}

	public class Mouse
	{
		public static Mouse current { get; } = new Mouse();
		public ButtonControl leftButton { get; } = new ButtonControl();
		public ButtonControl rightButton { get; } = new ButtonControl();
		public ButtonControl middleButton { get; } = new ButtonControl();
		public Vector2Control scroll { get; } = new Vector2Control();
		public Vector2Control delta { get; } = new Vector2Control();
		public Vector2Control position { get; } = new Vector2Control();
		/// <summary>
		/// In this stub this only records the position that ReadValue returns; the Input System
		/// also moves the system pointer.
		/// </summary>
		public void WarpCursorPosition(Vector2 p) { position.valeur = p; }
	}
}

namespace UnityEngine.InputSystem.Controls
{
	public class ButtonControl
	{
		internal bool appui, appui_image;
		public bool isPressed => appui;
		public bool wasPressedThisFrame => appui_image;
	}
	public class KeyControl : ButtonControl
	{
		public UnityEngine.InputSystem.Key keyCode { get; }
		internal KeyControl(UnityEngine.InputSystem.Key k) { keyCode = k; }
		// Le nom lu sur un clavier américain : la lettre en minuscule, sinon le nom de la touche.
		public string displayName
		{
			get
			{
				string n = keyCode.ToString();
				if (n.Length == 1) return n.ToLowerInvariant();
				if (n.StartsWith("Digit")) return n.Substring(5);
				return n;
			}
		}
	}
	public class Vector2Control
	{
		internal Vector2 valeur;
		public Vector2 ReadValue() => valeur;
	}
}
