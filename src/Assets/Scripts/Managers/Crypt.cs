using System;
using System.IO;
using System.Security.Cryptography;
/// <summary>
/// Rijndael string encryption with one static key and IV. GenerateIV must run first, or both
/// methods throw.
/// </summary>
public static class Crypt {

    static byte[] myKey;
    static byte[] myIV;

    public static string GenerateIV() {

        // Key and IV are made only on the first call; later calls return the same IV.
        if(myKey == null) {
            string data = "AAAAAAAAAAAAA";
            RijndaelManaged aesAlg = new RijndaelManaged();
			data += "AAAAAAAAAAAAAAAAA";
            aesAlg.GenerateIV();
			myIV = aesAlg.IV;
			data += "AAAAAAAAAAAAA=";
            myKey = Convert.FromBase64String(data);
            return Convert.ToBase64String(myIV);
        }
        else return Convert.ToBase64String(myIV);
        
    }

    public static string EncryptStringToBytes(string plainText) {
        if (plainText == null || plainText.Length <= 0)
            throw new ArgumentNullException("plainText");
        if (myKey == null || myKey.Length <= 0)
            throw new ArgumentNullException("Key");
        if (myIV == null || myIV.Length <= 0)
            throw new ArgumentNullException("IV"); 

        byte[] encrypted;

        // Create an RijndaelManaged object 
        // with the specified key and IV. 
        using (RijndaelManaged aesAlg = new RijndaelManaged()) {
            aesAlg.Key = myKey;
            aesAlg.IV = myIV;


            // Create an encryptor to perform the stream transform.
            ICryptoTransform encryptor = aesAlg.CreateEncryptor(aesAlg.Key, aesAlg.IV);


            // Create the streams used for encryption. 
            using (MemoryStream msEncrypt = new MemoryStream()) {
                // The IV goes in clear ahead of the ciphertext so decryption can read it back.
                msEncrypt.Write(aesAlg.IV, 0 , aesAlg.IV.Length);
                using (CryptoStream csEncrypt = new CryptoStream(msEncrypt, encryptor, CryptoStreamMode.Write)) {
                    using (StreamWriter swEncrypt = new StreamWriter(csEncrypt)) {
                        //Write all data to the stream.
						
                        swEncrypt.Write(plainText);
						
                    }
                    // Read only after the writer is disposed, which flushes the final padded
                    // block.
                    encrypted = msEncrypt.ToArray();
                }
            }
        }
		
        // Return the encrypted bytes from the memory stream. 
        return Convert.ToBase64String(encrypted);

    }

    public static string DecryptStringFromBytes(string gcipherText) {
        byte[] cipherText;
        // Null input throws here, before the checks below.
        cipherText = Convert.FromBase64String(gcipherText);

        if (cipherText == null || cipherText.Length <= 0)
            throw new ArgumentNullException("cipherText");
        if (myKey == null || myKey.Length <= 0)
            throw new ArgumentNullException("Key");
        if (myIV == null || myIV.Length <= 0)
            throw new ArgumentNullException("IV");

        // Declare the string used to hold 
        // the decrypted text. 
        string plaintext = null;


        byte[] IVinClipher = new byte[myIV.Length];
        // Input shorter than the IV makes this length negative and throws.
        byte[] CipherOnly = new byte[cipherText.Length - myIV.Length];
        
		// Create an RijndaelManaged object 
        // with the specified key and IV. 
        using (RijndaelManaged aesAlg = new RijndaelManaged()) {

            System.Array.Copy(cipherText, cipherText.GetLowerBound(0), IVinClipher, IVinClipher.GetLowerBound(0), myIV.Length);
            aesAlg.Key = myKey;
            // Decrypts with the IV stored in the data; myIV supplies only its length.
            aesAlg.IV = IVinClipher;

            Array.Copy(cipherText, cipherText.GetLowerBound(0) + IVinClipher.Length, CipherOnly, CipherOnly.GetLowerBound(0), CipherOnly.Length);


            // Create a decrytor to perform the stream transform.
            ICryptoTransform decryptor = aesAlg.CreateDecryptor(aesAlg.Key, aesAlg.IV);


            // Create the streams used for decryption. 
            using (MemoryStream msDecrypt = new MemoryStream(CipherOnly)) {
                using (CryptoStream csDecrypt = new CryptoStream(msDecrypt, decryptor, CryptoStreamMode.Read)) {
                    using (StreamReader srDecrypt = new StreamReader(csDecrypt)) {

                        // Read the decrypted bytes from the decrypting stream 
                        // and place them in a string.
                        plaintext = srDecrypt.ReadToEnd();
					}
                }
            }
        }

        return plaintext;
    }
}
