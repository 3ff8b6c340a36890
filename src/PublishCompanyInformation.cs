/*
 * Exposes a single COM call that publishes a company's connection. It passes the company name,
 * data folder path, user name and password, plus a fixed false flag, to a new
 * CompanyManagementService.
 */
using System;
using System.Runtime.InteropServices;

using Sage.Business.CRE;

namespace Sage.ApplicationServices.UI
{
    [Guid("70177048-4D25-45b6-B15B-6886F13E6AD4"),
    ClassInterface(ClassInterfaceType.None),
    ComVisible(true),
    ProgId("EVNONOR.AS.PublishCompanyInformation")]
    public class PublishCompanyInformation : IPublishCompanyInformation
    {
        public void PublishCompany(string companyName, string dataFolderPath, string username, string password)
        {
            CompanyManagementService oCompanyService = new CompanyManagementService();
            oCompanyService.PublishCompanyConnection(companyName, dataFolderPath, username, password, false);
        }
    }
}
