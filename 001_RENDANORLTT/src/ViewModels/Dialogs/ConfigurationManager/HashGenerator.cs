/*
 * MD5 helpers for comparing configurations. GenerateHashBytesOverFile hashes one file into a
 * HashResult with upper-case hex text. GetHashOverHashes folds a list of such results into one
 * global hash by feeding their raw bytes through a single MD5 in list order. A file that cannot be
 * read does not throw but yields a fixed 16-byte fallback hash.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;

namespace RENDANOR.LTT.ViewModels.Dialogs.ConfigurationManager
{
    public static class HashGenerator
    {
        public static HashResult GenerateHashBytesOverFile(string filePath)
        {
            byte[] hash;
            try
            {
                using (FileStream fs = File.OpenRead(filePath))
                {
                    hash = MD5.Create().ComputeHash(fs);
                }
            }
            catch (Exception)
            {
                // The fallback is the bytes 0 to 15 and is the same for every unreadable file, so
                // two unreadable files compare as equal.
                hash = GenerateDefaultHash(16);
            }

            return new HashResult()
            {
                Name = System.IO.Path.GetFileName(filePath),
                Hash = GetHashAsString(hash),
                HashBytes = hash
            };
        }

        public static string GetHashAsString(byte[] currentHash)
        {
            // Each byte becomes two upper-case hex digits, so {0x0A, 0xFF} gives "0AFF".
            return string.Concat(currentHash.Select(x => x.ToString("X2")));
        }

        public static byte[] GenerateDefaultHash(int numberOfBytes)
        {
            byte[] result = new byte[numberOfBytes];
            for (byte i = 0; i < result.Length; i++)
            {
                result[i] = i;
            }
            return result;
        }

        public static string GetHashOverHashes(IList<HashResult> hashes)
        {
            MD5 globalHasher = MD5.Create();
            for (int i = 0; i < hashes.Count; i++)
            {
                // With three hashes, items 0 and 1 go through TransformBlock and item 2 through
                // TransformFinalBlock. After that, globalHasher.Hash holds the digest of all 48
                // bytes in list order.
                TransformHash((i + 1) >= hashes.Count, globalHasher, hashes[i].HashBytes);
            }
            return GetHashAsString(globalHasher.Hash);
        }

        private static MD5 TransformHash(bool isLastHash, MD5 md5, byte[] currentHash)
        {
            if (isLastHash)
            {
                md5.TransformFinalBlock(currentHash, 0, currentHash.Length);
            }
            else
            {
                md5.TransformBlock(currentHash, 0, currentHash.Length, currentHash, 0);
            }
            return md5;
        }
    }

    public class HashResult
    {
        public string Name { get; set; }
        public string Hash { get; set; }
        public byte[] HashBytes { get; set; }
    }
}
