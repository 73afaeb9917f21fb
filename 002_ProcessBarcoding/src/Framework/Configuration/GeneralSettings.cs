/*
 * A configuration element holding FTP credentials as attributes, each read and written through the
 * base ConfigurationElement indexer under the property's own name.
 */
using System.Configuration;

namespace Framework.Configuration
{
    class GeneralSettings : ConfigurationElement
    {
        /// <summary>
        /// The validator rejects values shorter than 1 or longer than 60 characters, or containing
        /// a space or any listed symbol, by throwing when the value is set or loaded.
        /// </summary>
        [ConfigurationProperty("FTPUserName", DefaultValue = "ftpuser@ftp.example", IsRequired = false)]
        [StringValidator(InvalidCharacters = " ~!@#$%^&*()[]{}/;:'\"|\\", MinLength = 1, MaxLength = 60)]
        public string FTPUserName
        {
            get
            {
                return (string)this["FTPUserName"];
            }
            set
            {
                this["FTPUserName"] = value;
            }
        }

        [ConfigurationProperty("FTPPassword", DefaultValue = "#")]
        public string FTPPassword
        {
            get
            {
                return (string)this["FTPPassword"];
            }
            set
            {
                this["FTPPassword"] = value;
            }
        }
    }
}
