/*
 * String helpers for file paths, URLs, HTML text and counting of markers, all written as static
 * methods that return new strings. The path methods first turn '/' into '\\', so their results
 * always use backslashes. GetBetween is the one method that changes its argument, through ref, and
 * NLSql.GetFromArrayTable uses it to split "Name[type]" column definitions. Most methods find text
 * by its first or last occurrence, and a marker that is missing gives an empty or unchanged result
 * rather than an exception.
 */
using System;
using System.Collections;
using System.Web;
using System.Text.RegularExpressions;

namespace ZalviTo
{
    /// <summary>
    /// Summary description for NLTexts.
    /// </summary>
    public class NLTexts
    {
        public NLTexts()
        {
        }

        /// <summary>
        /// vraci cestu bez nazvu souboru a bez koncoveho lomitka
        /// </summary>
        /// <param name="cesta"></param>
        /// <returns></returns>
        public static string GetOnlyPath (string cesta)
        {
            cesta = cesta.Replace("/","\\");
            int pos = cesta.LastIndexOf("\\");
            if(pos == -1)
                return string.Empty;
            // Example: "a/b/c.txt" becomes "a\\b\\c.txt", the last separator is at index 3, and
            // the result is "a\\b". A path with no separator gives "".
            return cesta.Remove(pos , cesta.Length - pos);
        }

        public static string GetOnlyFile (string cesta)
        {
            cesta=cesta.Replace("/","\\");
            int pos = cesta.LastIndexOf ( "\\" );
            if (pos == -1)
                return string.Empty;
            // Example: "a\\b\\c.txt" gives "c.txt". A bare name with no separator gives "", not
            // the name itself.
            return cesta.Remove(0 , pos + 1);
        }

        public static string GetRelativeFile(string cesta, string fileFull)
        {
            int length = cesta.Length;
            // The first cesta.Length characters are removed without checking that they match. For
            // example, "C:\\web" and "C:\\web\\img\\a.gif" give "\\img\\a.gif", with the leading
            // separator kept. A fileFull shorter than cesta throws.
            return fileFull.Remove (0, length);
        }

        public static string GetExt (string file)
        {
            int pos = file.LastIndexOf ( "." );
            if (pos == -1)
                return string.Empty;
            // The last dot anywhere in the string is used, and the extension is lower-cased, so
            // "Photo.JPG" gives "jpg".
            return file.Substring (pos + 1).ToLower ();
        }

        public static string CleanUrl(string absoluteUri)
        {
            int quastion = absoluteUri.IndexOf ("?");
            // Everything from the first '?' onward is dropped, so "page.aspx?id=1" gives
            // "page.aspx".
            if( quastion != -1)
                absoluteUri =  absoluteUri.Substring (0, quastion);
            return absoluteUri;
        }

        /// <summary>
        /// Spoji dve cesty oddelovacem '\\'; jedno uvodni '..\\' ve druhe ceste zkrati prvni o posledni slozku, uvodni '~\\' se odebere
        /// </summary>
        /// <param name="path1"></param>
        /// <param name="path2"></param>
        public static string PathCombine(string path1, string path2)
        {
            path1=path1.Replace("/" , "\\");
            path2=path2.Replace("/" , "\\");
            if(path1.EndsWith ("\\"))
                path1=path1.Remove (path1.Length-1, 1);
            if(path2.StartsWith ("\\"))
                path2=path2.Remove(0,1);
            
            // Exactly one leading "..\\" is handled. For example, "C:/web/app/" and "../img/a.gif"
            // give path1 "C:\\web\\app", then "C:\\web", and finally "C:\\web\\img\\a.gif".
            if(path2.StartsWith ("..\\"))
            {
                path2=path2.Remove (0,3);
                // pokud to je v poradku
                int pos = path1.LastIndexOf ("\\");
                if(pos != -1) // not not Exists
                {					
                    path1=path1.Remove (pos, path1.Length-pos);
                } 

            }
            // This check runs after the "..\\" step, so "..\\~\\x" loses both prefixes.
            if(path2.StartsWith ("~\\"))
            {
                path2=path2.Remove (0,2);
            }

            return string.Format ("{0}\\{1}" , path1, path2);
        }

        public static ArrayList ConvertStrToList(string str)
        {
            ArrayList list = new ArrayList();
            // Lines are split on '\r' and '\n' is then removed, so "a\r\nb" gives ["a","b"]. Text
            // with only '\n' breaks stays one item with the breaks removed, and a trailing "\r\n"
            // adds a final empty item.
            string[] sours=str.Split('\r');
            foreach(string line in sours)
            {
                string item = line.Replace ("\n" , "");
                list.Add(item);
            }

            return list;
        }

        /// <summary>
        /// zp. vraci substring mezi slovy a pokud chci, odebere ho z zdroju + cislo je defauutni poloha
        /// </summary>
        /// <param name="obsah"></param>
        /// <param name="beginWord"></param>
        /// <param name="endWord"></param>
        /// <param name="slovaVcetne"></param>
        /// <returns></returns>
        public static string GetBetween (ref string obsah, string beginWord, string endWord, bool slovaVcetne, bool removeAfter)
        {
            string inText="";
            int beginPos = obsah.IndexOf(beginWord);
            int removeBeginPoz=0;
            int endPos=0;
            if(beginPos != -1) // je to rucne hledano slovo alespon 1 3 le
            {
                // The end word is searched only after the end of the begin word, so both markers
                // may be the same text.
                endPos = obsah.IndexOf(endWord, beginPos + beginWord.Length);

                int removeEndPoz=endPos;
                removeBeginPoz=beginPos;

                // With slovaVcetne true the markers are part of the result: "x[ab]y" gives "[ab]"
                // and, with removeAfter, leaves "xy". With it false, "Price[decimal]" gives
                // "decimal", but the markers are still removed together with the content.
                if(slovaVcetne)
                {
                    if(endPos != -1)
                        removeEndPoz = endPos += endWord.Length; // pro zacatek nemusi, idx by mel byt 0
                }
                else
                {
                    beginPos += beginWord.Length;
                    removeBeginPoz=beginPos - beginWord.Length;
                    removeEndPoz =endPos + endWord.Length;
                }

                // If the end word is missing, the result is "" and obsah is not changed. A missing
                // begin word gives the same result.
                if(endPos != -1) // v podstatna je to zacatek
                    inText=obsah.Substring(beginPos,endPos - beginPos );
                
                if(removeAfter && endPos != -1)
                    obsah = obsah.Remove(removeBeginPoz, removeEndPoz - removeBeginPoz);
            }
            return inText;
        }

        /// <summary>
        /// vraci ANO/NE pokud text je mezi dvomi znaky v textu
        /// </summary>
        /// <param name="obsah"></param>
        /// <param name="beginWord"></param>
        /// <param name="endWord"></param>
        /// <param name="myPoz"></param>
        /// <param name="myLength"></param>
        /// <returns></returns>
        public static bool	IsBetween(string obsah, string beginWord, string endWord, int myPoz, int myLength)
        {
            if(myPoz > obsah.Length)
                return false;			

            if(myPoz + myLength > obsah.Length)
                return false;

            // LastIndexOf searches backwards from myPoz for the nearest begin word at or before
            // the span, and IndexOf searches forwards from the end of the span. For example, in "a
            // {x} b" with "{", "}", myPoz 3 and length 1, the begin word is at 2 and the end word
            // at 4, so the result is true.
            int vlevo = obsah.LastIndexOf (beginWord, myPoz);
            if(vlevo == -1) // chybi vlevo neco not not exists
                return false;

            int vpravo = obsah.IndexOf (endWord, myPoz + myLength);
            if(vpravo == -1) // chybi vpravo neco not not exists
                return false;

            // The begin word must start strictly before myPoz, so a span that starts on the begin
            // word itself is not treated as between.
            return (vlevo < myPoz) && (!(vpravo < myPoz + myLength - 1));
        }	

        /// <summary>
        /// Odstrani prvni HTML komentar z textu
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public static string	RemoveWebRems(string obsah, bool all)
        {
            string beginWord="<!--";
            string endWord="-->";
                
            int pos=obsah.IndexOf(beginWord);
            if(pos==-1)
                return obsah;

            // Only the first complete comment is removed, so "a<!--x-->b<!--y-->" gives
            // "ab<!--y-->". A comment that is never closed leaves the text unchanged.
            int pos2 = obsah.IndexOf(endWord, pos + beginWord.Length);
            if(pos2==-1) // neuzavreny komentar
                return obsah;

            pos2 += endWord.Length;
            obsah=obsah.Remove(pos,pos2-pos);
            return obsah;
        }

        /// <summary>
        /// Odebere posledni X znaku
        /// </summary>
        /// <param name="text"></param>
        /// <param name="kolik"></param>
        /// <returns></returns>
        public static string RemoveEnd( string text, int kolik)
        {
            // A count larger than the text length returns the text unchanged. For example, "1, 2,
            // " with 2 gives "1, 2".
            if(text.Length < kolik)
                return text;

            return text.Substring(0, text.Length - kolik);
        }

        /// <summary>
        /// vlozi dany text pred priponou
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="add"></param>
        /// <returns></returns>
        public static string AddToFileName(string fileName, string add)
        {
            int pos=fileName.LastIndexOf(".");
            if(pos == -1)
                return fileName;

            // The text is inserted before the last dot, so "photo.jpg" with "_small" gives
            // "photo_small.jpg". A name with no dot is returned unchanged.
            return fileName.Insert (pos, add);
        }

        public static string ToCestina(string str)
        {
            string[] co= {

                             @"á","a"
                             , @"č","c"
                             , @"ď","d"
                             , @"é|ě","e"
                             , @"í","i"
                             , @"ň","n"
                             , @"ó","o"
                             , @"ř","r"
                             , @"š","s"
                             , @"ť","t"
                             , @"ú|ů","u"
                             , @"ý","y"
                             , @"ž","z"

                             ,@"Á","A"
                             ,@"Č","C"
                             ,@"Ď","D"
                             ,@"É|Ě","E"
                             ,@"Í","I"
                             ,@"Ň","N"
                             ,@"Ó","O"
                             ,@"Ř","R"
                             ,@"Š","S"
                             ,@"Ť","T"
                             ,@"Ú|Ů","U" 
                             ,@"Ý","Y"
                             ,@"Ž","Z"

                             ,"&#237;","i"
                             ,"&#225;","a" 
                         };

            // The array holds regex pattern and replacement pairs, so it must have an even length.
            // Patterns such as "é|ě" use regex alternation to map several letters to one. The last
            // two pairs map HTML numeric entities.
            for(int i=0;i < co.Length;i += 2)
            {
                str=Regex.Replace(str, co[i],co[i+1]);
            }

            return str;
        }

        /// <summary>
        /// kolik je celkem nalezen
        /// </summary>
        /// <param name="text"></param>
        /// <param name="forCount"></param>
        /// <returns></returns>
        public static int GetCountInText(string text, string forCount)
        {
            int pocet=0;
            int startFrom=0;
            bool ano=true;
            do
            {
                int nPos = text.IndexOf(forCount, startFrom);
                // koncime 
                if(nPos == -1)
                    ano=false;
                else
                {
                    pocet ++;
                }

                // The search restarts one character after each match, so matches may overlap:
                // "aaa" contains "aa" twice. When nothing more is found, the flag ends the loop
                // before startFrom is used again.
                startFrom = nPos + 1;
                if(startFrom >= text.Length )
                    ano=false;
            }
            while(ano);

            return pocet;
        }

        public static ArrayList GetItemsInText(string obsah, string startItem, string endItem)
        {
            int posStart=0;
            int posEnd=0;
            int startFrom=0;
            bool ano=true;
            ArrayList items = new ArrayList();
            do
            {
                posStart = obsah.IndexOf (startItem, startFrom);
                // second has not be every time exists
                if(posStart == -1)
                {
                    return items;
                }

                // The content starts after the start marker, and the end marker is searched from
                // there. A missing end marker gives -1, so nothing is added for that start.
                posStart += startItem.Length;
                posEnd = obsah.IndexOf(endItem, posStart );

                // Empty content such as "[]" is skipped because posEnd equals posStart.
                if(posEnd > posStart)
                {
                    string obj = obsah.Substring(posStart, posEnd - posStart);
                    items.Add ( obj );
                }
                
                // The search resumes just after the start of the previous content, not after its
                // end marker, so nested items are found again. For example, "[a[b]" with "[" and
                // "]" gives "a[b" and "b".
                startFrom = posStart+1;
                if(startFrom >= obsah.Length )
                    ano=false;
            }
            while(ano);
           
            return items;
        }
    }
}
