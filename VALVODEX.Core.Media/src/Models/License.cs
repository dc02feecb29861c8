/*
 * Plain holder pairing a company id with a name.
 */
namespace VALVODEX.Core.Media.Models
{
    public class License
    {
        public int CompanyId { get; set; }
        public string Name { get; set; }

        public License() { }
    }
}
