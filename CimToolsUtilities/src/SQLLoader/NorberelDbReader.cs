/*
 * Gives one reader API over an OLE DB or ODBC data reader, forwarding each call to whichever one
 * the isLocalFile flag selects. Call Read before each row, then read its columns by zero-based
 * position.
 */
using System;
using System.Text;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data;

namespace CimToolsUtilities.SQLLoader {
	public class NorberelDbReader {

		private bool _isLocalFile = false;
		private OleDbDataReader _oleReader = null;
		private OdbcDataReader _odbcReader = null;

		/// <summary>
		/// Only the reader matching isLocalFile is used; the other may be null.
		/// </summary>
		public NorberelDbReader( bool isLocalFile, OleDbDataReader oleReader, OdbcDataReader odbcReader ) {
			_isLocalFile = isLocalFile;
			_oleReader = oleReader;
			_odbcReader = odbcReader;
		}

		public bool HasRows() {
			if ( _isLocalFile )
				return _oleReader.HasRows;
			else
				return _odbcReader.HasRows;
		}

		public bool Read() {
			if ( _isLocalFile )
				return _oleReader.Read();
			else
				return _odbcReader.Read();
		}

		/// <summary>
		/// Typed getters throw on a DBNull column, so nullable columns should be checked here
		/// first.
		/// </summary>
		public bool IsDBNull( int pos ) {
			if ( _isLocalFile )
				return _oleReader.IsDBNull( pos );
			else
				return _odbcReader.IsDBNull( pos );
		}

		public String GetString( int pos ) {
			if ( _isLocalFile )
				return _oleReader.GetString( pos );
			else
				return _odbcReader.GetString( pos );
		}

		/// <summary>
		/// Widens the provider's short value to int on return.
		/// </summary>
		public int GetInt16( int pos ) {
			if ( _isLocalFile )
				return _oleReader.GetInt16( pos );
			else
				return _odbcReader.GetInt16( pos );
		}

		public int GetInt32( int pos ) {
			if ( _isLocalFile )
				return _oleReader.GetInt32( pos );
			else
				return _odbcReader.GetInt32( pos );
		}

		public long GetInt64( int pos ) {
			if ( _isLocalFile )
				return _oleReader.GetInt64( pos );
			else
				return _odbcReader.GetInt64( pos );
		}

		public bool GetBoolean( int pos ) {
			if ( _isLocalFile )
				return _oleReader.GetBoolean( pos );
			else
				return _odbcReader.GetBoolean( pos );
		}
	}
}
