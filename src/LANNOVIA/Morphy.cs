/*
 * Holds one word entry with related strings and orders entries by ordinal comparison of word, so
 * it can serve as the IComparer for Array.Sort. RemoveTashkel strips one character.
 */
using System;
using System.Collections;
using System.Text;

namespace LANNOVIA {
    public class Morphy : IComparer {
        public string word;
        public string loc;
        public string original;
        public string Clean_Relation;
        public string Original_Relation;
        public string Relative;

        /// <summary>
        /// حذف تشکیل کلمه
        /// </summary>
        public static string RemoveTashkel(string text) {
            StringBuilder sb = new StringBuilder();
            for(var i = 0; i <text.Length ; i++) {
                char c = text[i];
                if(c != '\u0640')  // نویسه #رامز کشیده راحذف میکند
                    sb.Append(c);               
            }
            // Only U+0640 is dropped and other characters stay; the result is trimmed.
            return sb.ToString().Trim();
        }

        /// <summary>
        /// Casting throws InvalidCastException when either argument is not a Morphy.
        /// </summary>
        public int Compare(Object x, Object y) {
            Morphy h1 = (Morphy)x;
            Morphy h2 = (Morphy)y;
            return string.CompareOrdinal(h1.word, h2.word);
        }
    }
}
