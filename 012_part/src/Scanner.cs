/*
 * Splits an entire text input into typed tokens for a small command language. The Tokenizer
 * constructor reads the whole reader up front. Each NextToken call then tests a fixed order of
 * anchored regular expressions against the front of the remaining text, cuts off the first match
 * and wraps it in a Token. That token's TokenType is one of Token's integer constants. Order
 * decides ties, so keywords and flags win over bare strings.
 */
using System;
using system = System;
using System.IO;
using System.Text.RegularExpressions;

/// <summary>
/// One scanned piece of input: its type code, the matched text and the line and character span
/// copied from the tokenizer.
/// </summary>
class Token
{
	/// <summary>
	/// Plain integer codes, not an enum, so any int can be stored in TokenType; codes without a
	/// label in GetTokenTypeString, such as SCANAdd, still work but print in the numeric form.
	/// </summary>
	internal const int SCANEndOfFile = 0;
	internal const int SCANInvalid = 1;
	internal const int SCANShortFlag = 2;
	internal const int SCANLongFlag = 3;
	internal const int SCANShortSwitch = 4;
	internal const int SCANLongSwitch = 5;
	internal const int SCANShortNotFlag = 6;
	internal const int SCANLongNotFlag = 7;
	internal const int SCANShortNotSwitch = 8;
	internal const int SCANPlus = 9;
	internal const int SCANMinus = 10;
	internal const int SCANCommand = 11;
	internal const int SCANMimeType = 12;
	internal const int SCANFile = 13;
	internal const int SCANDefaultName = 14;
	internal const int SCANSetJobOptions = 15;
	internal const int SCANApplicationLinkName = 16;
	internal const int SCANScript = 17;
	internal const int SCANEquals = 18;
	internal const int SCANClear = 19;
	internal const int SCANValues = 20;
	internal const int SCANReset = 21;
	internal const int SCANSave = 22;
	internal const int SCANRun = 23;
	internal const int SCANRegister = 24;
	internal const int SCANDisplay = 25;
	internal const int SCANBrew = 26;
	internal const int SCANAbout = 27;
	internal const int SCANHelp = 28;
	internal const int SCANExit = 29;
	internal const int SCANSpace = 30;
	internal const int SCANLiteral = 31;
	internal const int SCANError = 33;
	internal const int SCANAdd = 100;

	internal Token( int index, string text, int line,
		int charBegin, int charEnd )
	{
		this.TokenType = index;
		this.Text = text;
		this.Line = line;
		this.CharBegin = charBegin;
		this.CharEnd = charEnd;
	}

	override public string ToString( )
	{
		string tokenTypeString = GetTokenTypeString( this.TokenType );
		return tokenTypeString != null 
			? "Token: " + tokenTypeString.ToUpper( ) + " with text \"" +
				Text + "\" at (line " + Line + ")"
			: "Token #" + TokenType + ": " + Text + " (line " + Line + ")";
	}

	public int TokenType;
	public string Text;
	public int Line;
	public int CharBegin;
	public int CharEnd;

	/// <summary>
	/// Returns null for any code not listed, which ToString uses to pick its fallback format;
	/// SCANInvalid and SCANError share the label "error".
	/// </summary>
	private string GetTokenTypeString( int index )
	{
		switch( index )
		{
			case SCANEndOfFile: return "end of file";
			case SCANInvalid: return "error";
			case SCANError: return "error";
			case SCANShortFlag: return "f";
			case SCANLongFlag: return "p";
			case SCANShortSwitch: return "d";
			case SCANLongSwitch: return "k";
			case SCANShortNotFlag: return "v";
			case SCANLongNotFlag: return "e";
			case SCANShortNotSwitch: return "x";
			case SCANLiteral: return "string";
			case SCANMinus: return "-";
			case SCANPlus: return "plus";
			case SCANEquals: return "=";
			case SCANMimeType: return "type";
			case SCANDefaultName: return "defaultname";
			case SCANSetJobOptions: return "joboptions";
			case SCANApplicationLinkName: return "applinkname";
			case SCANFile: return "file";
			case SCANRun: return "run";
			case SCANCommand: return "command";
			case SCANRegister: return "register";
			case SCANDisplay: return "display";
			case SCANBrew: return "brew";
			case SCANAbout: return "about";
			case SCANReset: return "reset";
			case SCANClear: return "clear";
			case SCANValues: return "values";
			case SCANSave: return "save";
			case SCANHelp: return "help";
			case SCANExit: return "exit";
			case SCANScript: return "script";
			case SCANSpace: return "space";
			default: return null;
		}
	}
}

class Tokenizer
{
	/// <summary>
	/// The whole input is buffered as one string here, so the tokenizer never touches the reader
	/// again; a null reader fails at once with a plain Exception.
	/// </summary>
	public Tokenizer ( TextReader reader )
	{
		if( reader == null )
			throw new Exception( "Error: Bad input stream initializer." );
		inputString = reader.ReadToEnd( );
	}

	/// <summary>
	/// Each regex begins with ^, so a match must start at the front of the remaining text; on
	/// success that many characters are removed from inputString, and on failure the input is left
	/// as it was and token is null.
	/// </summary>
	bool Scan( Regex re, int tok, out Token token )
	{
		token = null;
		if( !re.IsMatch( inputString ) )
			return false;
		Match m = re.Match( inputString );
		string text = m.ToString( );
		inputString = inputString.Substring( text.Length );
		token = new Token( tok, text, currentLine, inputStringIndex,
			inputStringIndex + text.Length );
		return true;
	}

	/// <summary>
	/// Supplies the text of a fallback error token; with an empty string that token has no text and
	/// CharEnd equals CharBegin.
	/// </summary>
	string ScanError( )
	{
		return "";
	}

	/// <summary>
	/// Scan the next token of input.
	/// </summary>
	public Token NextToken( )
	{
		Token t;

		// Once all input is consumed, every further call returns an end-of-file token. Otherwise
		// the && chain stops at the first Scan that succeeds, and the inner block runs only when
		// none matched. Keywords end in \b, so "runner" is not split into "run" plus "ner"; it
		// falls through to a literal. Flags have no \b, so "-pxyz" yields the flag "-p" and then
		// the literal "xyz". Quoted text such as "a b" becomes a literal with the quotes stripped.
		// A quote that is never closed matches scanQuote, e.g. "abc gives an error token with the
		// quote and "a", followed by the literal "bc".
		if( inputString.Length == 0 )
			t = new Token( Token.SCANEndOfFile, "", 0, 0, 0 );
		else if
		(
			   !Scan( scanSpace, Token.SCANSpace, out t )
			&& !Scan( scanFile, Token.SCANFile, out t )
			&& !Scan( scanMimeType, Token.SCANMimeType, out t )
			&& !Scan( scanDefaultName, Token.SCANDefaultName, out t )
			&& !Scan( scanJobOptions, Token.SCANSetJobOptions, out t )
			&& !Scan( scanAppLinkName, Token.SCANApplicationLinkName, out t )
			&& !Scan( scanEquals, Token.SCANEquals, out t )
			&& !Scan( scanRun, Token.SCANRun, out t )
			&& !Scan( scanDisplay, Token.SCANDisplay, out t )
			&& !Scan( scanSeqCommand, Token.SCANCommand, out t )
			&& !Scan( scanBrew, Token.SCANBrew, out t )
			&& !Scan( scanRegister, Token.SCANRegister, out t )
			&& !Scan( scanAbout, Token.SCANAbout, out t )
			&& !Scan( scanScript, Token.SCANScript, out t )
			// commands
			&& !Scan( scanClear, Token.SCANClear, out t )
			&& !Scan( scanValues, Token.SCANValues, out t )
			&& !Scan( scanReset, Token.SCANReset, out t )
			&& !Scan( scanAdd, Token.SCANAdd, out t )
			&& !Scan( scanSave, Token.SCANSave, out t )
			&& !Scan( scanHelp, Token.SCANHelp, out t )
			&& !Scan( scanExit, Token.SCANExit, out t )
			&& !Scan( scanPWizFlag, Token.SCANLongFlag, out t )
			&& !Scan( scanERSPFlag, Token.SCANShortSwitch, out t )
			&& !Scan( scanFFlag, Token.SCANShortFlag, out t )
			&& !Scan( scanKSAFlag, Token.SCANLongSwitch, out t )
			&& !Scan( scanPWizNotFlag, Token.SCANLongNotFlag, out t )
			&& !Scan( scanERSPNotFlag, Token.SCANShortNotFlag, out t )
			&& !Scan( scanKSANotFlag, Token.SCANShortNotSwitch, out t )
		)
		{
			// strings
			if( Scan( scanUQString, Token.SCANLiteral, out t ) )
				t.Text = t.Text.Substring( 1, t.Text.Length - 2 );
			else if( !Scan( scanQuote, Token.SCANError, out t )
				&& !Scan( scanString, Token.SCANLiteral, out t ) )
			{
				// Reached when nothing matched, e.g. a "-" not followed by a known flag letter,
				// since scanString excludes '-' and '+'; dropping exactly one character guarantees
				// the scanner always advances instead of looping on the same text.
				inputString = inputString.Substring( 1 );
				t = new Token( Token.SCANError, ScanError( ),
					currentLine, inputStringIndex,
					inputStringIndex + ScanError( ).Length );
			}
		}
		return t;
	}

	/// <summary>
	/// The unconsumed remainder of the input; every successful Scan and the error fallback shorten
	/// it from the front.
	/// </summary>
	private string inputString = null;
	//
	// Regular Expressions
	//
	private Regex
		scanUQString = new Regex( @"^""[^""]*""",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanQuote = new Regex( @"^""[^""]",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanString = new Regex( @"^[^""= \t\r\n\-+]+",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanPWizFlag = new Regex( @"^[-+]p",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanERSPFlag = new Regex( @"^[-+]d",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanERSPNotFlag = new Regex( @"^[-+]v",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanKSAFlag = new Regex( @"^[-+]k",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanPWizNotFlag = new Regex( @"^[-+]e",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanKSANotFlag = new Regex( @"^[-+]x",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanFFlag = new Regex( @"^[-+]f",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanDefaultName = new Regex( @"^defaultname\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanJobOptions = new Regex( @"^joboptions\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanAppLinkName = new Regex( @"^applinkname\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanEquals = new Regex( @"^=",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanHelp = new Regex( @"^((help\b)|(h\b)|(\?))",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanExit = new Regex( @"^((quit)|(exit))\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanSpace = new Regex( "^[ \t\r\n]+",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanSeqCommand = new Regex( @"^command\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanRegister = new Regex( @"^register\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanDisplay = new Regex( @"^display\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanBrew = new Regex( @"^brew\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanAbout = new Regex( @"^about\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanScript = new Regex( @"^script\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanClear = new Regex( @"^clear\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanValues = new Regex( @"^values\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanReset = new Regex( @"^reset\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanSave = new Regex( @"^save\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanRun = new Regex( @"^run\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled );

	/// <summary>
	/// Also tried in NextToken's chain; scanFile and scanMimeType come right after whitespace, and
	/// scanAdd sits between reset and save.
	/// </summary>
	private Regex
		scanFile = new Regex( @"^file\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanMimeType = new Regex( @"^type\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled ),
		scanAdd = new Regex( @"^add\b",
				RegexOptions.IgnoreCase | RegexOptions.Compiled );

	/// <summary>
	/// Copied into CharBegin and CharEnd of each token built in Scan and NextToken.
	/// </summary>
	private int inputStringIndex = 0;
	/// <summary>
	/// Copied into the Line of each token built in Scan and NextToken; end-of-file tokens use 0
	/// instead.
	/// </summary>
	private int currentLine = 0;
}
