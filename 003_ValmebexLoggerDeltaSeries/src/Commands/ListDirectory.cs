using System;
using System.Collections.Generic;
using System.Linq;
using Valmebex.Logger.DeltaSeries.Fields;
using Valmebex.Logger.DeltaSeries.Additions;

namespace Valmebex.Logger.DeltaSeries.Commands {
    /// <summary>
    /// List Directory
    /// </summary>
    public class ListDirectory : DeltaCommand {
	private List<DeltaContents> m_deltacontents = new List<DeltaContents> ();

	public ListDirectory (string strSendPrefix, string strReceivePrefix)
	    : base ( "DIR", strSendPrefix, strReceivePrefix) {
		this.Fields.Add (new FieldString ());
	    }

	/// <summary>
	/// Decodes the String input which is the reply from the Logger
	/// </summary>
	/// <returns>Returns true if coverted, false if decode error</returns>
	protected override bool OnParse (string strCommand, out CommandFormatErrorReport error) {
		// The reply holds one line per entry, split on CRLF with blanks dropped. It must have at
		// least one non-empty line, since the first is the command reply handed to the base
		// parser.
		bool bRet = true;
		string[] strSplit = strCommand.Split ( new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries );
		if ( base.OnParse ( strSplit [ 0 ], out error ) ) {
		    // The previous listing is kept when that first line fails to parse, and replaced only
		    // when it parses.
		    m_deltacontents.Clear ();
		    for ( int iLine = 1 ; iLine < strSplit.Length ; iLine++ ) {
			DeltaContents Contents = new DeltaContents ();
			if ( Contents.Parse ( strSplit [ iLine ] ) ) {
			    Contents.Path = this.Path.Value;
			    m_deltacontents.Add (Contents);
			}
			else {
			    // A bad entry does not stop the loop: later lines are still added, and the error
			    // names the last bad line.
			    bRet = false;
			    error = new InvalidParameterErrorReport (strCommand, this, iLine);
			}
		    }
		}
		else
		    bRet = false;
		return bRet;
	    }
	public override string ToString (CommandFormat format) {
	    switch ( format ) {
	    case CommandFormat.GetFormat:
		// For a get request the directory path follows "=" after the base command text.
		return base.ToString (format) + "=" + this.Fields [ 0 ].ToString (false);
	    default:
		return base.ToString (format);
	    }
	}
	/// <summary>
	/// List of the directory content from Logger
	/// </summary>
	public List<DeltaContents> Contents {
	    get { return m_deltacontents; }
	}

	/// <summary>
	/// Specifies the directory path
	/// </summary>
	public FieldString Path {
	    get {
		    return (FieldString) this.Fields [ 0 ];
		}
	}
    }
}
