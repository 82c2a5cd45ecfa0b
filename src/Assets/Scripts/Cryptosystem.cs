/*
 * Stores strings as files under TerminalPath.persistentDataPath: on save it encrypts them with
 * AES-128 in CBC mode and writes the result as Base64, and on load it undoes both steps. SaveData
 * and LoadData report failure by returning false, DeleteData also logs the exception, and
 * ExistData checks the same path built from the file name. Each Encrypt call draws a fresh random
 * IV, so saving the same text twice writes different file contents.
 */
using UnityEngine;
using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

public class Cryptosystem {
    private static readonly string CRYPTO_KEY="PLACEHOLDER_KEY!";
    
    public static bool SaveData(string _name,string _data) {
       bool isSuccess=false;
       // Encrypt runs before the try, so an exception from it (for example for a null _data, which
       // Encoding.UTF8.GetBytes rejects) leaves SaveData by throwing instead of returning false.
       string saveData=Encrypt(_data); 
       try
       {
        	string path=TerminalPath.persistentDataPath + "/" + _name;
        	File.WriteAllText(path,saveData);
        	isSuccess=true;
       }
       catch{
       }
       return isSuccess;
    }
    public static bool LoadData(string _name,ref string _data) {
    	bool isSuccess=false;
     	try
       	{
        	string path=TerminalPath.persistentDataPath + "/" +_name;
        	string encryptData=File.ReadAllText(path);
        	// _data is assigned only after decryption succeeds, so on any failure it keeps
        	// whatever the caller passed in.
        	_data=Decrypt(encryptData,CRYPTO_KEY);
        	isSuccess=true;
       }
       catch{
       }
       return isSuccess;
    }
    public static bool DeleteData(string _name) {
    	bool isSuccess=false;
     	try
       	{
        	string path=TerminalPath.persistentDataPath + "/" + _name;
			File.Delete(path);
			isSuccess=true;
        }
        catch(System.Exception e)
        {
        	Debug.LogError(e);
        }
        return isSuccess;
    }
   	public static bool ExistData(string _name)
   	{
   		Debug.Log(TerminalPath.persistentDataPath);
   		return File.Exists(TerminalPath.persistentDataPath + "/" + _name);
   	}


    private static string Encrypt(string _text)
    {
       return Encrypt(_text,CRYPTO_KEY);
    }
    
    private static string Encrypt(string text,string key)
    {
        if(string.IsNullOrEmpty(text))
        {
            Debug.LogWarning("テキストの中身が空です。");
        }

        AesCryptoServiceProvider aes = new AesCryptoServiceProvider ();
        aes.BlockSize = 128;
        aes.KeySize = 128;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        // The key string must encode to exactly 16 UTF-8 bytes to match KeySize 128.
        aes.Key = Encoding.UTF8.GetBytes (CRYPTO_KEY);
        aes.GenerateIV ();

        byte[] iv = aes.IV;
        byte[] targetBytes = Encoding.UTF8.GetBytes(text);
        // The buffer that gets encrypted is the 16-byte IV followed by the text's UTF-8 bytes; a
        // 5-byte text gives 21 bytes, which PKCS7 pads to 32 bytes of ciphertext.
        byte[] encryptBytes = new byte[iv.Length+targetBytes.Length];
        Array.Copy (iv, encryptBytes, iv.Length);
        Array.Copy (targetBytes, 0, encryptBytes, iv.Length, targetBytes.Length);

        using (var encryptor = aes.CreateEncryptor()) {
            byte[] encrypt = encryptor.TransformFinalBlock (encryptBytes, 0, encryptBytes.Length);
            return Convert.ToBase64String (encrypt);
        }
    }
    
    private static string Decrypt(string text)
    {
        return Decrypt(text,CRYPTO_KEY);
    }
    
    private static string Decrypt(string text,string key)
    {
        AesCryptoServiceProvider aes;
        aes = new AesCryptoServiceProvider ();

        aes.BlockSize = 128;
        aes.KeySize = 128;
        aes.Mode = CipherMode.CBC;
        aes.Padding = PaddingMode.PKCS7;
        aes.Key = Encoding.UTF8.GetBytes (key);

        try {
            // Bad Base64, fewer than 16 decoded bytes or broken PKCS7 padding all throw inside
            // this try and reach the catch.
            byte[] decryptData = Convert.FromBase64String (text);

            // These 16 bytes are the first ciphertext block, not the plain IV. CBC decrypts each
            // block by XOR with the previous ciphertext block, so using this block as the IV and
            // decrypting from offset 16 recovers exactly the text bytes that followed the IV
            // prefix in Encrypt.
            byte[] iv = new byte[16];
            for (int i = 0; i < 16; i++) {
                iv [i] = decryptData [i];
            }
            aes.IV = iv;

            using (var decryptor = aes.CreateDecryptor()) {
                byte[] decrypt = decryptor.TransformFinalBlock (decryptData, 16, decryptData.Length - 16);
                return Encoding.UTF8.GetString (decrypt);
            }
        }catch(Exception e){
            Debug.LogError(e);
            throw;	// 壊れたデータは LoadData の失敗にする
        }
    }
}
