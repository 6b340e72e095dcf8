/*
 * File-system helpers for chunked transfers, content hashing and JSON config files that survive a
 * bad write. Chunk support has two halves. GetFileChunks splits a byte array into fixed-size
 * pieces tagged with an index, and MoveFileChunksToFinalDestination later joins files named
 * "<name>.chunk..." into one file and moves it into place. WriteFile and ReadConfigFile work as a
 * pair: WriteFile swaps in new UTF-16 content and keeps the previous version as "<name>.backup",
 * and ReadConfigFile falls back to that backup when the main file deserializes to null.
 * GetEncoding supplies the encoding that ReadConfigFile reads with.
 */
using Echo.Tracing;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;

namespace Echo.Utilities
{
    public class FileHandle
    {
        /// <summary>
        /// 20 * 1024 * 1024 bytes, the default piece size used by GetFileChunks.
        /// </summary>
        public static readonly int MAX_CHUNK_SIZE_IN_BYTES = 20971520; //20MB Max Chunk size

        public static bool MoveFileChunksToFinalDestination(string chunkPath, string outputPath, string fileName)
        {
            return MoveFileChunksToFinalDestination(chunkPath, outputPath, fileName, fileName);
        }
        /// <summary>
        /// An existing file at the destination is deleted before the move; if assembling throws,
        /// the exception reaches the caller and the partly built file stays in chunkPath.
        /// </summary>
        public static bool MoveFileChunksToFinalDestination(string chunkPath, string outputPath, string outputFileName, string chunkFileName)
        {
            bool success = false;
            var chunkFileAbsolutePath = WriteChunksToFile(chunkPath, chunkFileName, ref success);
            if (success)
            {
                if (File.Exists(Path.Combine(outputPath, outputFileName)))
                {
                    File.Delete(Path.Combine(outputPath, outputFileName));
                }
                File.Move(chunkFileAbsolutePath, Path.Combine(outputPath, outputFileName));
            }

            return success;
        }

        /// <summary>
        /// Chunk files are appended in string order of their paths, so their suffixes must sort in
        /// the intended order, and each chunk is deleted once copied. The Select is lazy and All is
        /// what drives it; because every lambda returns true or throws, success is true whenever
        /// the method returns, even with no chunks, which yields an empty file.
        /// </summary>
        private static string WriteChunksToFile(string chunkPath, string fileName, ref bool success)
        {
            success = false;
            var chunkFile = Path.Combine(chunkPath, fileName);
            using (var fs = File.Create(chunkFile))
            {
                success = Directory.EnumerateFiles(chunkPath, $"{fileName}.chunk*")
                    .OrderBy(fname => fname)
                    .Select(fname =>
                    {
                        int tries = 0;
                        bool bSuccess = false;
                        while (!bSuccess)
                        {
                            try
                            {
                                var chunk = File.ReadAllBytes(fname);
                                fs.Write(chunk, 0, chunk.Length);
                                File.Delete(fname);
                                bSuccess = true;
                            }
                            catch (IOException ioEx)
                            {
                                // Only a sharing violation, recognised by its message text, is
                                // retried, with up to three retries one second apart; after that,
                                // or for any other IO error, the exception propagates.
                                if (ioEx.Message.Contains("The process cannot access the file") && ioEx.Message.Contains("because it is being used by another process") && tries < 3)
                                {
                                    tries++;
                                    Thread.Sleep(1000);
                                    continue;
                                }
                                else
                                {
                                    throw;
                                }
                            }
                        }
                        return true;
                    }).All(t => t);
            }

            return chunkFile;
        }

        public static string HashFile(string pathToFile)
        {
            return HashFile(new FileInfo(pathToFile));
        }

        /// <summary>
        /// The result is not a pure digest: the UTF-8 bytes of the file name (not its path) are
        /// written as hex ahead of the 32 hex characters of the content's MD5. A file named a.txt
        /// therefore yields 10 + 32 = 42 characters, and renaming a file changes the value.
        /// </summary>
        public static string HashFile(FileInfo fileInfo)
        {
            using (var md5 = MD5.Create())
            {
                using (var stream = File.OpenRead(fileInfo.FullName))
                {
                    var fileNameHash = Encoding.UTF8.GetBytes(fileInfo.Name);
                    var fileHash = md5.ComputeHash(stream);
                    var completeHash = new byte[fileNameHash.Length + fileHash.Length];

                    Buffer.BlockCopy(fileNameHash, 0, completeHash, 0, fileNameHash.Length);
                    Buffer.BlockCopy(fileHash, 0, completeHash, fileNameHash.Length, fileHash.Length);

                    return ConvertHashToString(completeHash);
                }
            }
        }

        private static string ConvertHashToString(byte[] hash)
        {
            // BitConverter gives "0A-FF"; removing the dashes and lowercasing yields "0aff".
            return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
        }

        public static List<Tuple<string, IEnumerable<byte>, int>> GetFileChunks(string fileName, byte[] data)
        {
            return GetFileChunks(fileName, data, MAX_CHUNK_SIZE_IN_BYTES);
        }
        /// <summary>
        /// The piece count is rounded up. For 50 bytes with chunkSize 20, 50/20 = 2 and 40 &lt; 50,
        /// so there are 3 pieces of 20, 20 and 10 bytes. Empty data gives an empty list, and a
        /// chunkSize of zero throws on the division. Each piece is a deferred Skip/Take over the
        /// array that is evaluated when enumerated.
        /// </summary>
        public static List<Tuple<string, IEnumerable<byte>, int>> GetFileChunks(string fileName, byte[] data, int chunkSize)
        {
            var chunks = data.Length / chunkSize;
            if (chunks * chunkSize < data.Length)
            {
                chunks++;
            }
            List<Tuple<string, IEnumerable<byte>, int>> file = new List<Tuple<string, IEnumerable<byte>, int>>();
            for (int i = 0; i < chunks; i++)
            {
                file.Add(new Tuple<string, IEnumerable<byte>, int>(fileName, data.Skip(i * chunkSize).Take(chunkSize), i));
            }

            return file;
        }

        /// <summary>
        /// Passes no converters to the general overload.
        /// </summary>
        public static Config ReadConfigFile<Config>(ITracer tracer, string filePath, Config defaultValue)
        {
            return ReadConfigFile<Config>(tracer, filePath, defaultValue, new JsonConverter[] { });
        }

        /// <summary>
        /// defaultValue is cast to Config before the try, so an incompatible default throws to the
        /// caller; every failure inside the try returns the default instead.
        /// </summary>
        public static Config ReadConfigFile<Config>(ITracer tracer, string filePath, object defaultValue, JsonConverter[] jsonConverters)
        {
            Config config = (Config)defaultValue;
            if (File.Exists(filePath))
            {
                try
                {
                    // Reads with the encoding found from the byte order mark, which matches the
                    // UTF-16 preamble that WriteFile writes.
                    var text = File.ReadAllText(filePath, GetEncoding(filePath, Encoding.Unicode));
                    // An empty file leaves the default in place and nothing is moved.
                    if (!string.IsNullOrEmpty(text))
                    {
                        config = JsonConvert.DeserializeObject<Config>(text, jsonConverters);
                        // A null result, for instance from a file containing just "null", sets the
                        // file aside under a timestamped name in the invalid-config folder and
                        // promotes the backup kept by WriteFile.
                        if (config == null)
                        {
                            FileInfo fi = new FileInfo(filePath);
                            tracer?.Error(typeof(FileHandle).ToString(), nameof(ReadConfigFile), $"!*!*! {filePath} deserialized into a null {typeof(Config)} object, moving it to an invalid file");
                            if(!Directory.Exists(WelrolorPath.InvalidConfigDirectory))
                            {
                                Directory.CreateDirectory(WelrolorPath.InvalidConfigDirectory);
                            }
                            File.Move(filePath, Path.Combine(WelrolorPath.InvalidConfigDirectory, $"{fi.Name}_Invalid_{DateTime.Now:yyyyMMddHHmmssFFF}"));
                            if (File.Exists($"{filePath}.backup"))
                            {
                                Thread.Sleep(50);
                                tracer?.Debug(typeof(FileHandle).ToString(), nameof(ReadConfigFile), $"{filePath}.backup found, moving it to be the main file");
                                File.Move($"{filePath}.backup", filePath);
                                // The recursion ends because the backup is used up: if it also
                                // deserializes to null it is moved aside too, and with no backup
                                // left the default is returned.
                                config = ReadConfigFile<Config>(tracer, filePath, defaultValue, jsonConverters);
                            }
                            else
                            {
                                tracer?.Debug(typeof(FileHandle).ToString(), nameof(ReadConfigFile), $"{filePath}.backup not found, using supplied default");
                                config = (Config)defaultValue;
                            }
                        }
                    }

                }
                catch (Exception ex)
                {
                    // Covers read, deserialize and move failures alike.
                    tracer?.Error(typeof(FileHandle).ToString(), nameof(ReadConfigFile), $"!*!*! Failed to read {filePath}, using supplied default: {ex}");
                    config = (Config)defaultValue;
                }

            }

            return config;
        }

        /// <summary>
        /// The new text goes first to a randomly named file in the same folder, written through to
        /// disk, and only then takes the final name; File.Replace keeps the previous content as
        /// &lt;name&gt;.backup, the copy ReadConfigFile falls back to.
        /// </summary>
        public static void WriteFile(string filePath, string fileName, string data)
        {
            var fileAbsolutePath = Path.Combine(filePath, Path.GetRandomFileName());
            var finalFileAbsolutePath = Path.Combine(filePath, fileName);
            var backupFileAbsolutePath = Path.Combine(filePath, fileName + ".backup");
            // remove the leftover backup file if there is one			
            if (File.Exists(backupFileAbsolutePath))
            {
                File.Delete(backupFileAbsolutePath);
            }

            // Writes the UTF-16 little-endian byte order mark first, so GetEncoding can detect the
            // encoding on read.
            byte[] preamble = Encoding.Unicode.GetPreamble();
            byte[] data2 = Encoding.Unicode.GetBytes(data);
            using (FileStream fileStream = File.Create(fileAbsolutePath, 4096, FileOptions.WriteThrough))
            {
                fileStream.Write(preamble, 0, preamble.Length);
                fileStream.Write(data2, 0, data2.Length);
            }

            // write out the file the first time
            if (File.Exists(finalFileAbsolutePath))
            {
                File.Replace(fileAbsolutePath, finalFileAbsolutePath, backupFileAbsolutePath);
            }
            else
            {
                File.Move(fileAbsolutePath, finalFileAbsolutePath);
            }

            // remove the random file as the destination from the replace is the new name
            if (File.Exists(fileAbsolutePath))
                File.Delete(fileAbsolutePath);

        }

        /// <summary>
        /// Reads the whole file so the StreamReader can inspect its byte order mark.
        /// defaultEncoding is returned only when the file is missing; an existing file without a
        /// mark reports the reader's own default, UTF-8.
        /// </summary>
        public static Encoding GetEncoding(string filePath, Encoding defaultEncoding)
        {
            if (File.Exists(filePath))
            {
                using (StreamReader sr = new StreamReader(filePath, true))
                {
                    sr.ReadToEnd();
                    defaultEncoding = sr.CurrentEncoding;
                }
            }

            return defaultEncoding;
        }
    }
}
