using System.Configuration;

namespace Framework.Configuration
{
    /// <summary>
    /// FTP settings read from the application configuration file.
    /// </summary>
    class GeneralSettings : ConfigurationElement
    {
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
        [IntegerValidator(ExcludeRange = false, MinValue = 0, MaxValue = 8)]
        public int FTPPassword
        {
            get
            {
                return (int)this["FTPPassword"];
            }
            set
            {
                this["FTPPassword"] = value;
            }
        }
    }
}
