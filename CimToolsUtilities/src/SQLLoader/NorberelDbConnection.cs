/*
 * Wraps either an OLE DB or an ODBC connection behind one API, chosen once by the isLocalFile flag
 * given to the constructor. Every method branches on that flag and forwards to the matching
 * provider object. Open must be called before GetReader, and the readers it returns close the
 * connection when they are closed.
 */
using System;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data;

namespace CimToolsUtilities.SQLLoader {
	public class NorberelDbConnection {
		private OdbcConnection odbcDbConnection = null;
		private OleDbConnection oleDbConnection = null;

		private bool _isLocalFile = false;
		private String _connString = String.Empty;

		/// <summary>
		/// Only the provider chosen here is created; the other field stays null for the object's
		/// lifetime.
		/// </summary>
		public NorberelDbConnection( bool isLocalFile, String connString ) {
			_isLocalFile = isLocalFile;
			_connString = connString;

			if ( _isLocalFile ) {
				oleDbConnection = new OleDbConnection( _connString );
			} else {
				odbcDbConnection = new OdbcConnection( _connString );
			}
		}

		public void Open() {
			if ( _isLocalFile )
				oleDbConnection.Open();
			else
				odbcDbConnection.Open();
		}

		public System.Data.ConnectionState GetState() {
			if ( _isLocalFile )
				return oleDbConnection.State;
			else
				return odbcDbConnection.State;
		}

		public NorberelDbReader GetReader( String commandText ) {
			OleDbDataReader oleReader = null;
			OdbcDataReader odbcReader = null;

			if ( _isLocalFile ) {
				OleDbCommand oleCommand = oleDbConnection.CreateCommand();
				oleCommand.CommandText = commandText;

				// With CommandBehavior.CloseConnection, closing the reader also closes this
				// connection, so a further query needs Open again.
				oleReader = oleCommand.ExecuteReader( CommandBehavior.CloseConnection );

			} else {
				OdbcCommand odbcCommand = odbcDbConnection.CreateCommand();
				odbcCommand.CommandText = commandText;

				odbcReader = odbcCommand.ExecuteReader( CommandBehavior.CloseConnection );
			}

			NorberelDbReader reader = new NorberelDbReader( _isLocalFile, oleReader, odbcReader );
			return reader;
		}

		public void Close() {
			if ( _isLocalFile )
				oleDbConnection?.Close();
			else
				odbcDbConnection?.Close();
		}

		public String GetDatabase() {
			if ( _isLocalFile )
				return oleDbConnection.Database;
			else
				return odbcDbConnection.Database;
		}
	}
}
