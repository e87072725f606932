using CimContextor.Validator.Utilities;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;


namespace CimContextor.Validator
{
    /// <summary>
    //  Utility class for showing in the GUI the decomposition of a given name into abbreviation descriptions.
    /// </summary>
    public class NameDecomposition
    {
        // Unknown terms will be marked with '?'.
        private static string UNKNOWN_VALUE = "?";

        // To ensure the character at a matched index in the input string (a name to decompose) is not matched against another
        // description, we replace it with this character.
        private static char _REPLACEMENT_CHAR = ' ';


        /// <summary>
        /// Whether the given term-description pair has an unknown description.
        /// </summary>
        public static bool IsUnknown(NorberelDictionary<string, string> termAndDesc)
        {
            return Util.GetKeyByValue<string, string>(termAndDesc, UNKNOWN_VALUE) != null;
        }


        /// <summary>
        /// Creates a dictionary containing a term and a unknown description.
        /// </summary>
        /// <param name="term"> The term that will be the key in the dictionary </param>
        /// <returns> A KV pair of the term and unknown description </returns>
        public static NorberelDictionary<string, string> CreateUnknownTerm(string term)
        {
            return Util.CreateKeyValuePair<string, string>(term, UNKNOWN_VALUE);
        }


        /// <summary>
        /// Creates a dictionary containing a KV pair of the term and description.
        /// </summary>
        /// <param name="term"> The term that will be the key in the dictionary </param>
        /// <param name="desc"> The description that will be the value in the dictionary </param>
        /// <returns> The KV pair </returns>
        public static NorberelDictionary<string, string> CreateTerm(string term, string desc)
        {
            return Util.CreateKeyValuePair<string, string>(term, desc);
        }


        // The input name to be decomposed.
        private string _inputName;

        // Assorted terms in the order found in the input name. Unknown terms will be marked as a KV of <name,?>.
        private List<NorberelDictionary<string, string>> _decomposedTerms = new List<NorberelDictionary<string, string>>();

        // Whether the name is successfully split into known term parts.
        private bool _matched;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="inputName"> The name to decompose </param>
        /// <param name="sortedAbbrTerms"> A dictionary of abbreviation-to-description terms, sorted by the abbreviation's length in descending order </param>
        public NameDecomposition(string inputName, NorberelDictionary<string, string> sortedAbbrTerms)
        {
            Util.EnsureNotEmpty(inputName, "inputName");
            Util.EnsureNotEmpty(sortedAbbrTerms, "sortedAbbrTerms");
            
            _inputName = inputName;
            _matched = MatchesAbbreviatedTerms(sortedAbbrTerms);
        }


        /// <summary>
        /// Tries to match the term abbreviations known to contained in the input name. If there are parts that are not known, marks them as unknown.
        /// </summary>
        /// <param name="sortedTerms"> All abbreviation terms sorted by the length of the abbreviation (descending) </param>
        /// <returns> Whether the decomposition succeeded. If false, unknown maybe contain parts that couldn't be attributed to any abbreviation. </returns>
        private bool MatchesAbbreviatedTerms(NorberelDictionary<string, string> sortedTerms)
        {
            // <index, (term,description)>
            NorberelDictionary<int, NorberelDictionary<string, string>> indicesAndTerms = new NorberelDictionary<int, NorberelDictionary<string, string>>();

            // Happy path: Checking for all terms in the input name (longest first), and replacing them with a replacement symbol on match.
            string toCheck = MatchHappyPath(_inputName, sortedTerms, indicesAndTerms);

            // Every matched character became a space, so a name left with only spaces means every
            // part was attributed to a known term.
            bool successful = toCheck.Trim().Length <= 0;

            // Happy path.
            if (successful)
            {
                // The dictionary is keyed by start index in the input name; the terms come out in
                // order of position only if the dictionary enumerates keys sorted or in insertion
                // order that matches position.
                foreach (KeyValuePair<int, NorberelDictionary<string, string>> entry in indicesAndTerms)
                {
                    _decomposedTerms.Add(entry.Value);
                }

                return true;
            }

            // Unknown parts are added to the same collector keyed by their start index, so they
            // sit in between the known terms rather than after them.
            ExtractUnrecognisedTerms(toCheck, indicesAndTerms);

            // Adding all terms and unknown terms to the list of decomposed terms.
            foreach (KeyValuePair<int, NorberelDictionary<string, string>> entry in indicesAndTerms)
            {
                _decomposedTerms.Add(entry.Value);
            }

            return false;
        }


        /// <summary>
        /// Check the input name (toCheck) for known abbreviations. 
        /// </summary>
        /// <param name="toCheck"> The name to check for known abbreviations </param>
        /// <param name="sortedTerms"> All the known abbreviation sorted by the length of the abbreviation (descending) </param>
        /// <param name="collector"> The found terms with the index in the input name are put here </param>
        /// <returns> The input name, but with found terms replaced with <see cref="_REPLACEMENT_CHAR"/>. </returns>
        private static string MatchHappyPath(string toCheck, NorberelDictionary<string, string> sortedTerms, NorberelDictionary<int, NorberelDictionary<string, string>> collector)
        {
            string result = toCheck;

            foreach (KeyValuePair<string, string> term in sortedTerms)
            {
                string key = term.Key;

                // Only the first occurrence of each term is taken, so a term that appears twice in
                // a name leaves its second copy to shorter terms or to the unknown parts.
                int foundIndex = result.IndexOf(key);

                // Not found.
                if (foundIndex == -1)
                {
                    continue;
                }

                // Add the match with the index in the name.
                collector.Add(foundIndex, Util.CreateKeyValuePair<string, string>(key, term.Value));

                // Replacing the found part with a filling.
                Regex regex = new Regex(key);
                // The replacement has the same length as the key, so indices of later matches
                // still point into the original name; for example "ActivePower" with "Active"
                // matched first becomes "      Power" and "Power" is then found at index 6.
                result = regex.Replace(result, Util.FillString(key.Length, _REPLACEMENT_CHAR), 1);

                // Once nothing but filler is left, later shorter terms cannot match anything, so
                // the loop stops early.
                if (!Util.HasContent(result))
                {
                    return "";
                }
            }

            return result;
        }


        /// <summary>
        /// Extracts the parts that were not replaced with <see cref="_REPLACEMENT_CHAR"/> as unknown terms.
        /// </summary>
        /// <param name="toCheck"> The name to check for unknown abbreviations </param>
        /// <param name="collector"> The found terms with the index in the input name are put here </param>
        private static void ExtractUnrecognisedTerms(string toCheck, NorberelDictionary<int, NorberelDictionary<string, string>> collector)
        {
            // Going through the entire string, find anything that is not a replacement character.
            for (int i = 0; i < toCheck.Length; i++)
            {
                char curr = toCheck[i];

                if (curr == _REPLACEMENT_CHAR)
                {
                    continue;
                }

                int start = i;

                // Collects one run of consecutive characters that are not filler; when this loop
                // ends, i sits on the filler or at the end, and the for loop's ++ then steps past
                // it.
                while (i < toCheck.Length && curr != _REPLACEMENT_CHAR)
                {
                    ++i;

                    if (i < toCheck.Length)
                    {
                        curr = toCheck[i];
                    }
                }

                // For example, "      Pwr" gives start 6 and i 9, so the unknown term is "Pwr".
                string subStr = toCheck.Substring(start, i - start);

                // Add the match with the index in the name and unknown description.
                collector.Add(start, CreateUnknownTerm(subStr));
            }
        }


        /// <summary>
        /// Getter.
        /// </summary>
        public string GetInputName()
        {
            return _inputName;
        }

        /// <summary>
        /// Getter. This isn't a linked list, so be careful with modifying the names (you're editing the references).
        /// </summary>
        public List<NorberelDictionary<string, string>> GetDecomposedTerms()
        {
            // Callers get the internal list, so changes they make show up in this decomposition.
            return _decomposedTerms;
        }

        /// <summary>
        /// Whether our matches terms found all abbreviations.
        /// </summary>
        public bool IsMatched()
        {
            return _matched;
        }


        public override string ToString()
        {
            string terms = "";
            foreach (NorberelDictionary<string, string> term in _decomposedTerms)
            {
                foreach (KeyValuePair<string, string> pair in term)
                {
                    terms += (terms.Length > 0 ? ", " : "") + pair.Key + "=" + pair.Value;
                }
            }
            return _inputName + " = [" + terms + "]";
        }
    }
}
