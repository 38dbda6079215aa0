/*
 * Holds a company name and id; ToString returns just the name, which is null until it is set.
 */
namespace QuavaRia
{
    public class CompanyInfo
    {
        public CompanyInfo() {   }

        public string companyName { get; set; }
        public int companyId { get; set; }

        public override string ToString()
        {
            return companyName;
        }
    }
}
