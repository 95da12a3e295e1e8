/*
 * Represents one file of the installation and compares the MD5 of the file on disk with an
 * expected hash, giving a status and a Spanish error text. Files come either from a parsed list
 * entry with an expected hash and optional flag, or from a disk path with no expected hash. The
 * local hash is computed in each constructor and can be recomputed, cleared, or copied over the
 * expected hash to accept the file as it is.
 */
using System;
using System.IO;
using System.Security.Cryptography;

namespace CheckFWHash
{
    public class FundeWebFile : IComparable<FundeWebFile>
    {
        private string prefix;

        private string localHash;
        private string correctHash;

        public string RelativePath { get; internal set; }
        public bool IsOptional { get; internal set; }
        public string Path { get { return prefix + RelativePath; } }
        public bool HasCorrectHash { get { return correctHash != null; } }
        public string FileName { get { return System.IO.Path.GetFileName(Path); } }
        public string LocalHash { get { return localHash; } }
        public string CorrectHash { get { return correctHash; } }

        /// <summary>
        /// Checks run in order, so a missing local hash gives No_Local even when no expected hash
        /// exists either.
        /// </summary>
        public HashStatus Status
        {
            get
            {
                if (string.IsNullOrEmpty(localHash))
                {
                    return HashStatus.No_Local;
                }
                if (string.IsNullOrEmpty(correctHash))
                {
                    return HashStatus.No_FundeWeb;
                }
                if (localHash != correctHash)
                {
                    return HashStatus.Error;
                }
                return HashStatus.OK;
            }
        }

        public string ErrorString
        {
            get
            {
                string salida = string.Empty;
                switch (Status)
                {
                    case HashStatus.No_FundeWeb:
                        salida = "El archivo no pertenece a la instalación de FundeWeb";
                        break;
                    case HashStatus.No_Local:
                        salida = IsOptional ? "El archivo es opcional" : "Falta archivo de la instalación de FundeWeb";
                        break;
                    case HashStatus.Error:
                        salida = "Error de código hash";
                        break;
                }
                return salida;
            }
        }

        /// <summary>
        /// parts holds relative path, expected hash, and optional flag, where only "1" means
        /// optional. Fewer than three parts throws.
        /// </summary>
        public FundeWebFile(string prefix, string[] parts)
        {

            if (parts.Length < 3)
            {
                throw new Exception("Formato incorrecto de parámetros");
            }
            this.prefix = prefix;
            this.RelativePath = parts[0];
            this.correctHash = parts[1];
            this.IsOptional = (parts[2] == "1");
            
            CalculateHash();
        }

        public FundeWebFile(string prefix, string file)
        {

            this.prefix = prefix;
            // Replace removes every occurrence of prefix, not only a leading one.
            this.RelativePath = file.Replace(prefix, "");
            
            this.correctHash = null;
            this.IsOptional = false;
            
            CalculateHash();
        }

        public void RemoveLocalHash()
        {
            localHash = null;
        }

        public void CalculateHash()
        {
            localHash = HashCode();
        }

        /// <summary>
        /// Accepts the current local hash as correct, so Status becomes OK unless the local hash is
        /// empty.
        /// </summary>
        public void ApplyException()
        {
            correctHash = localHash;
        }

        /// <summary>
        /// Orders files by full path, compared culture-sensitively. If the comparison throws, for
        /// example when other is null, it returns 0.
        /// </summary>
        public int CompareTo(FundeWebFile other)
        {
            try
            {
                return Path.CompareTo(other.Path);
            }
            catch (Exception)
            {
                return 0;
            }

        }

        /// <summary>
        /// Tries to open and hash the file up to five times and stops at the first success. If
        /// every attempt fails, it returns an empty string, which Status reports as No_Local.
        /// </summary>
        private string HashCode()
        {
            MD5 CalcHash = MD5.Create();
            string SalidaString = string.Empty;
            for (int i = 0; i < 5 && string.IsNullOrEmpty(SalidaString); i++)
            {
                try
                {
                    using (FileStream FichHash = File.OpenRead(Path))
                    {
                        FichHash.Position = 0;
                        SalidaString = PrintByteArray(CalcHash.ComputeHash(FichHash));
                    }
                }
                catch (Exception)
                {
                    continue;
                }
            }
            return SalidaString;
        }

        /// <summary>
        /// Writes two hex digits per byte, then lowercases: bytes 0x0A, 0xFF give "0aff".
        /// </summary>
        private string PrintByteArray(byte[] array)
        {
            string Salida = string.Empty;

            foreach (byte item in array)
            {
                Salida += item.ToString("X2");
            }

            return Salida.ToLower();
        }

        public enum HashStatus {
            OK = 0,
            Error = 1,
            No_Local = 2,
            No_FundeWeb = 3
        }
    }
}
