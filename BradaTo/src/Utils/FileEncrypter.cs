/*
 * Encrypts and decrypts whole files with Rijndael, using the UTF-8 bytes of a caller-supplied
 * string both as the key and, through its first block, as the IV. EncryptFile streams the plain
 * file byte by byte into a CryptoStream over the output, and DecryptFile reads the cipher file
 * through a CryptoStream and writes the plain bytes out, so a file only decrypts with the same
 * string. Both methods print the stack trace of any failure and rethrow it.
 */
using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace BradaTo.Utils
{
    public static class FileEncrypter
    {

        public static void EncryptFile(string anInputFile, string anOutputFile, string aKey)
        {
            try
            {
                using (RijndaelManaged RMCrypto = new RijndaelManaged())
                {
                    // The key is the raw UTF-8 encoding of aKey, so its byte length, not its
                    // character count, must be 16, 24 or 32 or CreateEncryptor throws; a
                    // 16-character ASCII string gives 16 bytes, but each accented character adds a
                    // byte.
                    byte[] Key = UTF8Encoding.UTF8.GetBytes(aKey);

                    // BlockSize defaults to 128 bits, so this takes the first 16 key bytes as the
                    // IV; DecryptFile derives it the same way, which is what lets the two match.
                    byte[] IV = Key.Take(RMCrypto.BlockSize / 8).ToArray();

                    // The input and the cipher come first, so a failure leaves the output as it was.
                    using (FileStream rijndaelFileStream = new FileStream(anInputFile, FileMode.Open))
                    {
                        using (ICryptoTransform encryptorTransform = RMCrypto.CreateEncryptor(Key, IV))
                        {
                            using (FileStream inFs = new FileStream(anOutputFile, FileMode.Create))
                            {
                                using (CryptoStream cs = new CryptoStream(inFs, encryptorTransform, CryptoStreamMode.Write))
                                {
                                    // Disposing cs when this block ends writes the final padded
                                    // block, so the output file is complete only after the using
                                    // exits.
                                    int readByte = rijndaelFileStream.ReadByte();
                                    while (readByte != -1)
                                    {
                                        cs.WriteByte((byte)readByte);
                                        readByte = rijndaelFileStream.ReadByte();
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
                // throw; rethrows the original exception with its stack trace intact after logging
                // it.
                throw;
            }
        }

        public static void DecryptFile(string anInputFile, string anOutputFile, string aKey)
        {
            try
            {
                using (RijndaelManaged RMCrypto = new RijndaelManaged())
                {
                    byte[] Key = UTF8Encoding.UTF8.GetBytes(aKey);
                    // Any other key string gives different key and IV bytes; the decryptor then
                    // usually fails on the final padding with a CryptographicException, or yields
                    // garbage.
                    byte[] IV = Key.Take(RMCrypto.BlockSize / 8).ToArray();

                    // Here the output file is created before the decryptor, so a failure at any
                    // later step still leaves the output file created, possibly empty or partial.
                    using (FileStream originalFileStream = new FileStream(anInputFile, FileMode.Open))
                    using (FileStream newFileStream = new FileStream(anOutputFile, FileMode.Create))
                    {
                        using (ICryptoTransform decryptorTransform = RMCrypto.CreateDecryptor(Key, IV))
                        {
                            using (CryptoStream decryptionStream = new CryptoStream(originalFileStream, decryptorTransform, CryptoStreamMode.Read))
                            {
                                int readByte = decryptionStream.ReadByte();
                                while (readByte != -1)
                                {
                                    newFileStream.WriteByte((byte)readByte);
                                    readByte = decryptionStream.ReadByte();
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e.StackTrace);
                throw;
            }
        }
    }
}
