namespace Archamon
{
	using System;
	using System.Runtime.InteropServices;
	using ZalviTo;

	/// <summary>
	/// Systémové volání funkcí ZalviTo a dalších systémových objektů
	/// </summary>
	public class ArchaSystem
	{
		#region Win API handlers
		
		/// <summary> Win API: Přidání nového fontu do pole k instalaci</summary>
		[DllImport("Gdi32", EntryPoint="AddFontResource")] [System.Security.SuppressUnmanagedCodeSecurity]
		static extern int AddFontResource(string name);

		/// <summary> Win API: Přidání nového fontu do pole k instalaci</summary>
		[DllImport("Gdi32", EntryPoint="AddFontResourceEx")] [System.Security.SuppressUnmanagedCodeSecurity]
		static extern int AddFontResourceEx(string name);

		/// <summary> Win API: Odebrání fontu z pole fontů k instalaci</summary>
		[DllImport("Gdi32", EntryPoint="RemoveFontResource")] [System.Security.SuppressUnmanagedCodeSecurity]
		static extern int RemoveFontResource(string name);

		#endregion

		/// <summary>
		/// Inicializace vnitřního fontu:
		/// 
		///		1/ zkusí instalaci Font Resourcu pro hru
		///		2/ pokud podařilo, tak hru ukončí (je třeba je Windows restart)
		/// </summary>
		internal static void InitFonts()
		{
			// Windows slozka fontu
			string fontsWD = System.Environment.GetFolderPath(System.Environment.SpecialFolder.System);
			// The fonts folder is derived from the lowercased system folder, e.g.
			// c:\windows\system32 becomes c:\windows\fonts; a path without "system32" is left
			// unchanged.
			fontsWD = fontsWD.ToLower().Replace("system32", "fonts");
			// zjisti seznam jiz nainstalovanych fontu
			string[] afonts = System.IO.Directory.GetFiles(fontsWD, "*.ttf");
			// Lowercased so the match below ignores case.
			string localFont = NLTexts.PathCombine(fontsWD, Data.FontArchaReal).ToLower();
			// Hledem, zda uz neni Archa font nainstalovany
			bool isRealFontInstalled = false;
			foreach (string s in afonts)
				if (s.ToLower() == localFont)
				{ 
					isRealFontInstalled = true;
					break;
				}

			// Instaluje novy font do systemu
			if (!(isRealFontInstalled)) // pokud neni nainstalovan 
			{
				// Copy external Archa font into windows fonts directory
				// Note: Windows XP je uz tak vychytany, ze staci kopirovat font
				//   pomoci bezneho kopirovani v Explorer proglramu. Automaticky
				//   pote zareaguje a namapuje do systemu (i kdyz je treba aplikaci 
				//   po te restartnout
				try
				{
					// File.Copy does not overwrite, so an existing target throws. Any failure
					// warns and returns without registering the font.
					System.IO.File.Copy(Data.FontArchaReal, localFont);
				}
				catch (Exception exc)
				{
					// Chyba pri instalaci fontu, zpravu posle do programu a vrati rizeni
					NLWinForms.MessageWarning("Byl proveden pokus o instalaci nového fontu do hry, "
						+ "ale selhal.\r\n\r\nVýjimka: " + exc.Message);
					return;
				}
				// Registers the source file Data.FontArchaReal, not the copy. Only a result of
				// exactly 1 font added counts as success.
				int res = AddFontResource(Data.FontArchaReal);
				// je-li vse ok, hra se ukonci
				if (res == 1)
				{
					NLWinForms.MessageInfo("Byl instalován herní font. \r\n\r\n" +
						"Pro správnou funkci je třeba aplikaci restartovat. Nyní bude aplikace ukončena.");
					// The process is killed right after the message closes, so no normal shutdown
					// or cleanup runs.
					HaltSelfApp();
				} 
				else NLWinForms.MessageError("Font do hry nebyl instalován, další informace v dokumentaci k aplikaci nebo na http://www.gamestudio.example.");
			} 
		}
    
		/// <summary>
		/// Způsobí ukončení tohoto procesu (tedy celé aplikace)
		/// </summary>
		internal static void HaltSelfApp()
		{
			System.Diagnostics.Process proc = System.Diagnostics.Process.GetCurrentProcess();
			proc.Kill();
		}

	}
}
