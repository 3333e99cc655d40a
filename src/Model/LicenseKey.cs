/*
 * Holds a license's terms and signature and reads or writes them as XML through XmlSerializer. The
 * loading constructors deserialise a whole LicenseKey and copy its two fields into the new object.
 */
using System;
using System.Xml.Serialization;
using System.IO;

namespace DalneTec.Model
{
    public class LicenseKey
    {
        /// <summary>
        /// Only the other constructors create _serializer, so the Save methods work only on objects
        /// built through them. XmlSerializer itself uses this constructor when it rebuilds an
        /// object.
        /// </summary>
        public LicenseKey()
        {
            LicenseTerms = "";
            Signature = "";
        }

        public LicenseKey(string term, string sign)
        {
            LicenseTerms = term;
            Signature = sign;

            //Serialize the xml file
            _serializer = new XmlSerializer(this.GetType());
        }

        public LicenseKey(String fileName)
        {
            _serializer = new XmlSerializer(this.GetType());

            // Open the file
            FileInfo file = new System.IO.FileInfo(fileName);
            // FileMode.Open requires the file to already exist and throws otherwise.
            using (FileStream fileStream = file.Open(FileMode.Open))
            {
                // Deserialize data
                LicenseKey license = _serializer.Deserialize(fileStream) as LicenseKey;
                LicenseTerms = license.LicenseTerms;
                Signature = license.Signature;
                fileStream.Close();
            }
        }

        public LicenseKey(Stream data)
        {
            _serializer = new XmlSerializer(this.GetType());
            LicenseKey license = _serializer.Deserialize(data) as LicenseKey;
            LicenseTerms = license.LicenseTerms;
            Signature = license.Signature;
        }

        public string LicenseTerms { get; set; }
        public string Signature { get; set; }

        /// <summary>
        /// Writes nothing and throws unless both terms and signature are non-empty; FileMode.Create
        /// overwrites any existing file.
        /// </summary>
        public void Save(string fileName)
        {
            if (string.IsNullOrEmpty(LicenseTerms) == false && string.IsNullOrEmpty(Signature) == false)
            {
                // Serialize to file
                using (FileStream fs = System.IO.File.Open(fileName, FileMode.Create))
                {
                    _serializer.Serialize(fs, this);
                    fs.Close();
                }
            }
            else
            {
                throw new Exception("Nothing to be saved as license file");
            }
        }

        /// <summary>
        /// Unlike the file overload, this writes even when the fields are empty, and it leaves the
        /// stream open for the caller.
        /// </summary>
        public void Save(Stream stream)
        {
            _serializer.Serialize(stream, this);
        }

        private XmlSerializer _serializer;      //Used to serialize the license to xml file 
    }
}
