/*
 * Static helpers used across the validator. They cover argument guards that throw on null or empty
 * input, string splitting, joining, truncation and indentation, value-to-key lookups over
 * NorberelDictionary, and walking an EA package tree to build qualified names. The helpers keep no
 * state of their own, apart from public static constants that set indent width, truncation length
 * and the token delimiter. The comma and char splitters chain down to SplitStringSeparatedTokens,
 * and ConcatCharSeparatedTokens delegates to ConcatStringSeparatedTokens with delimiting turned
 * off.
 */
using System;
using System.Collections.ObjectModel;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

using EA;
using CimToolsUtilities.SQLLoader;

namespace CimContextor.Validator.Utilities
{
  public class Util
  {
    public static readonly int INDENT_COUNT = 2;
    public static readonly String NL = "\n";
    /// <summary>
    /// ZERO is not readonly, so ParseIntZero returns whatever value it holds at call time.
    /// </summary>
    public static int ZERO = 0;
    public static readonly int TRUNCATE_GREATER_THAN = 30;
    public static readonly char TOKEN_DELIMITTER = '\"';
    public static readonly char EN_DASH = '–';
    public static readonly char NON_BREAKING_WHITE_SPACE = '\u00A0';

    public static int 
      ParseIntZero( string intStr )
    {
      // Blank or whitespace-only input gives ZERO. Any other input goes to int.Parse, which throws
      // FormatException for text such as "12a" and OverflowException outside the Int32 range.
      return HasContent(intStr) ? int.Parse(intStr) : ZERO;
    }

    public static double 
      GetCurrentMillis()
    {
      var epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
      // Milliseconds since the Unix epoch in UTC, returned as a double that keeps the fractional
      // part.
      return (DateTime.UtcNow - epoch).TotalMilliseconds;
    }

    public static bool 
      HasContent( string value )
    {
      // Whitespace-only strings count as having no content, so " " gives false.
      return value != null && value.Trim().Length > 0;
    }

    public static void 
      EnsureNotNull( object arg, string name )
    {
      if( arg == null )
      {
        throw new NullReferenceException(string.Format("Argument '{0}' cannot be null.", name));
      }
    }

    public static string
      EscapeCsv( string content )
    {
      // Only surrounds the content with double quotes; inner characters are left as they are, so
      // a,b becomes "a,b".
      return '\"' + content + '\"';
    }

    public static String 
      Null2Empty( String s )
    {
      return s ?? "";
    }

    public static void 
      EnsureContainsNoNull( Object[] arg, string name )
    {
      // Checks the array itself first, then each element; the message names the first null slot,
      // for example args[2].
      EnsureNotNull(arg, name);

      for( int i = 0; i < arg.Length; ++i )
      {
        if( arg[i] == null )
        {
          throw new NullReferenceException(string.Format(
            "Argument {0}[{1}] is null.", name, i));
        }
      }
    }

    public static
      List<string> SplitCommaSeparatedTokens( string input )
    {
      if( input == null || input.Length <= 0 )
        return new List<string>();
      return SplitCharSeparatedTokens(input, ',');
    }

    public static
      List<string> SplitCharSeparatedTokens( string input, char c )
    {
      if( input == null || input.Length <= 0 )
        return new List<string>();
      return SplitStringSeparatedTokens(input, c.ToString());
    }

    public static
      List<string> SplitStringSeparatedTokens( string input, string separator )
    {
      if( input == null || input.Length <= 0 )
      {
        return new List<string>();
      }
      // Splits on the exact separator string, trims every token and drops empty ones, so "a, ,b,"
      // with "," gives [a, b].
      var tokens = input.Split(new string[] { separator },
        StringSplitOptions.None);
      var strList = new List<string>();
      foreach( var token in tokens )
      {
        var t = token.Trim();
        if( !String.IsNullOrEmpty(t) )
        {
          strList.Add(t);
        }
      }
      return strList;
    }

    public static
      string
      ConcatStringSeparatedTokens( string separator, bool delimitTokens, List<string> tokens )
    {
      // A null or empty list yields "", and a null separator is treated as "".
      if( tokens == null || !tokens.Any() )
        return "";
      var safeSeparator = separator == null ? "" : separator;

      var sb = new StringBuilder();
      for( var i = 0; i < tokens.Count; ++i )
      {
        sb = Enclose(sb, tokens[i], delimitTokens);
        // The separator goes only between tokens. For example, ",", true and [a, b] give "a","b"
        // with each token quoted.
        if( i < tokens.Count - 1 )
        {
          sb.Append(safeSeparator);
        }
      }
      return sb.ToString();
    }

    static
      StringBuilder Enclose( StringBuilder sb, String content, bool delimitTokens )
    {
      // With delimiting on, each token is wrapped in TOKEN_DELIMITTER on both sides.
      if( !delimitTokens )
        return sb.Append(content);
      return sb.Append(TOKEN_DELIMITTER).Append(content).Append(TOKEN_DELIMITTER);
    }

    public static
      string
      GetIndentSpaces( int count )
    {
      // Zero or negative levels give "". Otherwise each level adds INDENT_COUNT spaces, so a count
      // of 3 gives 6 spaces.
      if( count <= 0 )
      {
        return "";
      }
      int l = INDENT_COUNT * count;
      var sb = new StringBuilder(l);
      for( var i = 0; i < l; ++i )
      {
        sb.Append(" ");
      }
      return sb.ToString();
    }

    public static string
      ConcatCharSeparatedTokens( string separator, List<string> tokens )
    {
      return ConcatStringSeparatedTokens(separator, false, tokens);
    }

    public static void 
      EnsureNotEmpty( String arg, String name )
    {
      EnsureNotNull(arg, name);
      // A null name already threw NullReferenceException in EnsureNotNull; here a whitespace-only
      // string is rejected with ArgumentException.
      if( arg.Trim().Length <= 0 )
      {
        throw new System.ArgumentException(string.Format("Argument '"+name+"' cannot be empty.", name));
      }
    }

    public static void 
      EnsureNotEmpty<K,V>( NorberelDictionary<K,V> arg, String name )
    {
      // This overload does not call EnsureNotNull, so a null map fails when Count is read.
      if( arg.Count <= 0 )
      {
        throw new System.ArgumentException(string.Format("Argument '" + name + "' cannot be empty.", name));
      }
    }

    public static void 
      EnsureNotEmpty( Collection<Object> arg, String name )
    {
      EnsureNotNull(arg, name);
      if( arg.Count <= 0 )
      {
        throw new System.ArgumentException(string.Format("Argument '{0}' cannot be empty.", name));
      }
    }

    public static void 
      EnsureNotEmpty( bool[] arg, string name )
    {
      EnsureNotNull(arg, name);
      if( arg.Length == 0 )
      {
        throw new System.ArgumentException(string.Format("Argument '{0}' cannot be empty.", name));
      }
    }

    public static void 
      EnsureNotEmpty( Object[] arg, String name )
    {
      EnsureNotNull(arg, name);
      if( arg.Length == 0 )
      {
        throw new System.ArgumentException(string.Format("Argument '{0}' cannot be empty.", name));
      }
    }


    /// <summary>
    /// Replicates a char count times in the result string.
    /// </summary>
    /// <param name="count">The number of chars to replicate.</param>
    /// <param name="ch">The char to replicate</param>
    public static
      string FillString( int count, char ch )
    {
      // Zero gives an empty string, and a negative count makes the array allocation throw
      // OverflowException.
      var chars = new char[count];
      for( var i = 0; i < count; ++i )
      {
        chars[i] = ch;
      }
      return new string(chars);
    }

    public static
      string TruncateEnd( string input )
    {
      return TruncateEnd(input, TRUNCATE_GREATER_THAN);
    }

    public static
      string TruncateEnd( string input, int charCount )
    {
      if( input == null )
      {
        return "";
      }
      // Keeps the first charCount characters and appends "...", so the result can be charCount + 3
      // long. With the default of 30, a 35-character input returns 33 characters.
      return input.Length > charCount ? input.Substring(0, charCount) + "..." : input;
    }

    public static
      string TruncateStart( string input )
    {
      return TruncateStart(input, TRUNCATE_GREATER_THAN);
    }

    public static
      string TruncateStart( string input, int charCount )
    {
      if( input == null )
      {
        return "";
      }
      if( input.Length <= charCount )
      {
        return input;
      }
      // Keeps the last charCount characters behind a "..." prefix, so "abcdef" with 3 gives
      // "...def".
      return "..." + input.Substring(input.Length - charCount);
    }

    private static long NanoTime()
    {
      var nano = 10000L * Stopwatch.GetTimestamp();
      nano /= 10000L;
      nano *= 100L;
      return nano;
    }

    public static string GetResourceAbsPath( String resourceName, String detail )
    {
      return "";
    }

    public static String 
      Null2empty( String s )
    {
      return s ?? "";
    }

    public static
      NorberelDictionary<K, V> CreateKeyValuePair<K,V>( K key, V value )
    {
      // Builds a map holding exactly one entry.
      var dict = new NorberelDictionary<K, V>();
      dict.Add(key, value);
      return dict;
    }

    #region GetKeyByValue
    /// <summary>
    /// Return a set of distinct map keys each of which maps to the given value.
    /// </summary>
    /// <typeparam name="K">The type of map keys.</typeparam>
    /// <typeparam name="V">The type of map values.</typeparam>
    /// <param name="map">The map.</param>
    /// <param name="value">The value.</param>
    public static HashSet<K> 
      GetKeysByValue<K, V>( NorberelDictionary<K, V> map, V value )
    {
      if( map == null )
      {
        // A null map yields null rather than an empty set.
        return null;
      }
      var list = new HashSet<K>();
      foreach( var pair in map )
      {
        // Null matches only null, and otherwise the stored value's Equals decides. For {a:1, b:2,
        // c:1} and value 1, the result is {a, c}.
        if( (pair.Value == null && value == null) ||
            (pair.Value != null && pair.Value.Equals(value)) )
        {
          list.Add(pair.Key);
        }
      }
      return list;
    }

    /// <summary>
    /// Return a the map key that maps to the given value.
    /// </summary>
    /// <typeparam name="K">The type of map keys.</typeparam>
    /// <typeparam name="V">The type of map values.</typeparam>
    /// <param name="map">The map.</param>
    /// <param name="value">The value.</param>
    public static
      K
      GetKeyByValue<K, V>( NorberelDictionary<K, V> map, V value )
    {
      // For a null map, GetKeysByValue returns null, so reading keys.Count throws
      // NullReferenceException.
      HashSet<K> keys = GetKeysByValue(map, value);
      if( keys.Count <= 0 )
      {
        // No match gives default(K), for example null for strings or 0 for int.
        return default(K);
      }
      // When several keys match, the one returned depends on HashSet enumeration order, not on map
      // order.
      IEnumerator<K> it = keys.GetEnumerator();
      it.MoveNext();
      return it.Current;
    }
    #endregion

    public static List<string> 
      SplitLines( String input, bool compact )
    {
      if( input == null || input.Length <= 0 )
        return new List<string>();

      var strList = new List<string>();
      var reader = new StringReader(input);
      try
      {
        string line;
        // ReadLine breaks on \n, \r or \r\n. With compact set, lines are trimmed and blank ones
        // dropped, so "a\r\n  \r\n b " gives [a, b], and without it gives [a, "  ", " b "].
        while( (line = reader.ReadLine()) != null )
        {
          if( compact )
          {
            line = line.Trim();
            if( line.Length <= 0 ) continue;
          }
          strList.Add(line);
        }
      }
      catch( IOException )
      {
        throw new Exception("Failed to split input string '" + input + "'to lines.");
      }
      return strList;
    }

    public static void SaveImageFromClipboard( FileStream pic )
    {
      throw new System.Exception("Save image from clipboard is not supported yet!");
    }

    public static Boolean AttributeExists( Element elem, String name )
    {
      foreach( EA.Attribute attr in elem.Attributes )
      {
        // The name match is case-sensitive, and the loop stops at the first attribute that
        // matches.
        if( attr.Name.Equals(name) ) return true;
      }
      return false;
    }

    //
    // starting from the containing package of the element compute its qualified name by walking up the package hierarchy
    //
    public static string GetQualifiedName( MemElement elem )
    {
      // Starts from "Package.Element" and lets GetContainingPkgName prepend each ancestor package
      // up to the model.
      return GetContainingPkgName(elem.ContainingPackage, elem.ContainingPackage.Name + "." + elem.Name);
    }

    private static string GetContainingPkgName( MemPackage pkg, string qualName )
    {
      MemPackage containingPkg = pkg.ContainingPackage;

      // Reaching a package with no parent before a model package discards everything built so far
      // and returns "".
      if( containingPkg == null )
        return "";

      var newQualName = containingPkg.Name + "." + qualName;
      // The first ancestor with IsModel() true ends the walk. For element E in P, inside Q, inside
      // model M, the result grows from "P.E" to "Q.P.E" and then "M.Q.P.E".
      if( containingPkg.IsModel() )
        return newQualName;

      return GetContainingPkgName(containingPkg, newQualName);
    }

  } // class Util
} // namespace CimContextor.Validator.Utilities
