/*
 * Routes saved-game reads and writes through replaceable static delegates that default to
 * PlayerPrefs. The *Encrypted methods have matching signatures and can be assigned to them; they
 * store both the key name and the value as AES ciphertext in PlayerPrefs strings. Getters fall
 * back to "", 0 or 0f when an entry is missing or cannot be decrypted or parsed.
 */
using UnityEngine;
using System;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

// Saved-game access. The accessors are plain PlayerPrefs unless GameManager swaps in the *Encrypted ones.
public class CryptoManager {
	public delegate void	SetIntHandler( string key, int value );
	public delegate int		GetIntHandler( string key );
	public delegate void	SetStringHandler( string key, string value );
	public delegate string	GetStringHandler( string key );
	public delegate void	SetFloatHandler( string key, float value );
	public delegate float	GetFloatHandler( string key );
	public delegate bool	HasKeyHandler( string key );

	/// <summary>
	/// Callers go through these fields, so reassigning one changes every later call; an entry
	/// written by the plain setter is not found by the encrypted getter, because that getter looks
	/// under the encrypted name.
	/// </summary>
	static public SetIntHandler		SetInt		= PlayerPrefs.SetInt;
	static public GetIntHandler		GetInt		= PlayerPrefs.GetInt;
	static public SetStringHandler	SetString	= PlayerPrefs.SetString;
	static public GetStringHandler	GetString	= PlayerPrefs.GetString;
	static public SetFloatHandler	SetFloat	= PlayerPrefs.SetFloat;
	static public GetFloatHandler	GetFloat	= PlayerPrefs.GetFloat;
	static public HasKeyHandler		HasKey		= PlayerPrefs.HasKey;

	// AES-256 (CBC), key and iv built in; key names and values both stored as base64
	static readonly byte[] cryptKey	= SHA256.HashData( Encoding.UTF8.GetBytes( "MiniMotor.prefs.key" ) );
	static readonly byte[] cryptIV	= MD5.HashData( Encoding.UTF8.GetBytes( "MiniMotor.prefs.iv" ) );

	/// <summary>
	/// With a fixed key and IV, equal input always gives equal output, which lets a later call find
	/// a stored entry by encrypting its name again.
	/// </summary>
	static string Encrypt( string plain ) {
		using( Aes aes = Aes.Create() ) {
			aes.Key = cryptKey;
			return Convert.ToBase64String( aes.EncryptCbc( Encoding.UTF8.GetBytes( plain ), cryptIV ) );
		}
	}

	// null when the key is missing or its value can't be read
	static string Decrypted( string key ) {
		string encKey = Encrypt( key );
		if( ! PlayerPrefs.HasKey( encKey ) ) return null;
		try {
			using( Aes aes = Aes.Create() ) {
				aes.Key = cryptKey;
				// Bad base64 or bad padding throws, and the catch turns that into null.
				return Encoding.UTF8.GetString( aes.DecryptCbc( Convert.FromBase64String( PlayerPrefs.GetString( encKey ) ), cryptIV ) );
			}
		} catch( Exception ) { return null; }
	}

	/// <summary>
	/// Invariant culture keeps the saved text independent of the device locale; "R" keeps a float's
	/// full value.
	/// </summary>
	static public void SetIntEncrypted( string key, int value )			{ PlayerPrefs.SetString( Encrypt( key ), Encrypt( value.ToString( CultureInfo.InvariantCulture ) ) ); }
	static public void SetStringEncrypted( string key, string value )	{ PlayerPrefs.SetString( Encrypt( key ), Encrypt( value ?? "" ) ); }
	static public void SetFloatEncrypted( string key, float value )		{ PlayerPrefs.SetString( Encrypt( key ), Encrypt( value.ToString( "R", CultureInfo.InvariantCulture ) ) ); }
	static public bool HasKeyEncrypted( string key )					{ return PlayerPrefs.HasKey( Encrypt( key ) ); }
	static public string GetStringEncrypted( string key )				{ return Decrypted( key ) ?? ""; }

	static public int GetIntEncrypted( string key ) {
		int value;
		// A null or non-integer text fails TryParse, so a value saved as "3.5" by
		// SetFloatEncrypted reads back as 0.
		return int.TryParse( Decrypted( key ), NumberStyles.Integer, CultureInfo.InvariantCulture, out value ) ? value : 0;
	}

	static public float GetFloatEncrypted( string key ) {
		float value;
		return float.TryParse( Decrypted( key ), NumberStyles.Float, CultureInfo.InvariantCulture, out value ) ? value : 0f;
	}
}
