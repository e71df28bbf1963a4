using System.Linq;
using Microsoft.Office.Interop.Outlook;
using RALDEDEX;
using Xunit;

namespace Tests
{
    public class RaldedexTests
    {
        [Fact]
        public void DistributionListExpandsToEachMembersSmtpAddress()
        {
            // more members than one QueryRows batch, and an Exchange member
            AddressEntry[] members = Enumerable.Range(0, 60).Select(i => new AddressEntry("M" + i, "SMTP", "m" + i + "@example.com"))
                .Append(new AddressEntry("Eve", "EX", "/o=ValdaBex/cn=Eve", "eve@corp.example")).ToArray();
            var list = new AddressEntry("Team", "MAPIPDL", "Team", null, members);

            using (var util = new AdrBookUtil(new NameSpace().MAPIOBJECT))
                Assert.Equal(string.Concat(members.Select(m => m.Name + "\n" + (m.Type == "EX" ? "eve@corp.example" : m.Address) + "\n")),
                    util.GetSmtpAddressesByDistributionList(list.MAPIOBJECT));
        }
    }
}
