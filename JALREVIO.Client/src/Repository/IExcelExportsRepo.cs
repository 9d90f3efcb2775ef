/*
 * Returns a wrapped file for a report name, or null.
 */
using JALREVIO.Client.Pages.WO;

namespace JALREVIO.Client.Repository;

interface IExcelExportsRepo
{
    Task<FileWrapper?> GetExcelExport(string reportName);
}
