/*
 * Exposes GET endpoints that each build an Excel workbook in memory from database data and return
 * its bytes. Each endpoint calls a private builder that loads entities with their related rows
 * through EF Core, maps them with AutoMapper to export DTOs, and copies DTO fields by position
 * into a DataTable. The DataTable's name becomes the worksheet name. The endpoint then adds the
 * table as a worksheet, autofits the columns, adjusts chosen columns by their 1-based index, and
 * saves the workbook to a memory stream. Those indexes count against the column order declared in
 * the builders, so reordering or inserting a column in a builder means updating the matching
 * endpoint's numbers too. The only state shared between methods is the injected context and
 * mapper.
 */
using System.Data;
using System.Net.Http.Headers;
using System.Security.Claims;
using AutoMapper;
using ClosedXML.Excel;
using JALREVIO.Client.Helpers;
using JALREVIO.Server.Helpers;
using JALREVIO.Shared;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Helpers;
using JALREVIO.Shared.Entities;
using JALREVIO.Server.Data;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Mvc;
using Microsoft.EntityFrameworkCore;

namespace JALREVIO.Server.Controllers
{
    /// <summary>
    /// Every action below also carries its own AuthorizeRoles attribute. Each export is therefore
    /// tagged with this class-level role and its own role, except the locations export, which
    /// repeats this one.
    /// </summary>
    [AuthorizeRoles("PayingOfficesRead")]
    [Route("api/[controller]")]
    [ApiController]
    public class ExcelExportsController : ControllerBase
    {
        /// <summary>
        /// Injected database context. The builders query it with AsNoTracking and call its
        /// GetScopeDescription when filling scope cells. The users builder passes it on to
        /// ApplicationUserQueries.
        /// </summary>
        readonly ApplicationDbContext _ctx;
        /// <summary>
        /// Turns the loaded entity lists into the export DTO lists whose fields fill the table
        /// rows.
        /// </summary>
        readonly IMapper _mapper;

        /// <summary>
        /// Both dependencies arrive through constructor injection and are kept for the builder
        /// methods.
        /// </summary>
        public ExcelExportsController(ApplicationDbContext ctx, IMapper mapper)
        {
            this._ctx = ctx;
            this._mapper = mapper;
        }

        [AuthorizeRoles("PayingOfficesRead")]
        [HttpGet("LocationsExport/{fileName}")]
        public async Task<ActionResult<byte[]>> GetLocationsExport(string fileName)
        {
            try
            {
                // The using declaration disposes the workbook when the method returns, which is
                // after its bytes have already been copied out.
                using var wb = new XLWorkbook();

                // Adding a DataTable writes a header row from the column names followed by one row
                // per DataRow, on a sheet named after the table ("Gebäude"). The sheet returned by
                // InitJALREVIO is the one adjusted below.
                var ws1 = wb.Worksheets.Add(await GetLocationDataTable()).InitJALREVIO();
                // Autofit runs before the single-column call that follows, so the later call's
                // settings for that column are applied on top of the autofit result.
                ws1.Columns().AdjustToContents();
                // Column numbers are 1-based and follow the column order declared in
                // GetLocationDataTable.
                ws1.Column(11).MultilineJALREVIO(150);

                // The second sheet goes into the same workbook, so the download holds the location
                // sheet first and the paying office sheet second, in the order they are added.
                var ws2 = wb.Worksheets.Add(await GetPayingOfficeDataTable()).InitJALREVIO();
                ws2.Columns().AdjustToContents();
                ws2.Column(10).MultilineJALREVIO(150);

                // SaveAs writes the complete workbook into memory. ToArray then copies the whole
                // buffer, whatever the stream position is.
                using var stream = new MemoryStream();
                wb.SaveAs(stream);
                var excel = stream.ToArray();
                // The byte array goes back through Ok, so the configured output formatter decides
                // how it is written. No file content type is set here.
                return Ok(excel);
            }
            catch
            {
                throw;
            }
        }

        [AuthorizeRoles("ChecklistsRead")]
        [HttpGet("ChecklistsExport/{fileName}")]
        public async Task<ActionResult<byte[]>> GetChecklistsExport(string fileName)
        {
            try
            {
                using var wb = new XLWorkbook();

                // A single sheet named "Gefährdungsbeurteilungen", built by GetChecklistDataTable.
                var ws1 = wb.Worksheets.Add(await GetChecklistDataTable()).InitJALREVIO();
                ws1.Columns().AdjustToContents();
                // In GetChecklistDataTable's order, column 9 is "Kategorien" (area descriptions
                // joined with ";") and column 17 is "Bemerkung".
                ws1.Column(9).MultilineJALREVIO(150);
                ws1.Column(17).MultilineJALREVIO(150);

                using var stream = new MemoryStream();
                wb.SaveAs(stream);
                var excel = stream.ToArray();
                return Ok(excel);
            }
            catch
            {
                throw;
            }
        }

        [AuthorizeRoles("DefectsRead")]
        [HttpGet("DefectsExport/{fileName}")]
        public async Task<ActionResult<byte[]>> GetDefectsExport(string fileName)
        {
            try
            {
                using var wb = new XLWorkbook();

                // A single sheet named "Mängel", whose column order comes from
                // GetDefectsDataTable.
                var ws1 = wb.Worksheets.Add(await GetDefectsDataTable()).InitJALREVIO();
                // Autofit runs first, so the fixed width of 12 for column 6 and the multiline
                // settings set below overwrite its result for those columns. Moving autofit after
                // them would replace those widths.
                ws1.Columns().AdjustToContents();
                // Datum
                ws1.Column(6).Width = 12;
                // Frage, Feststellung, Gefährdung, Maßnahmenvorschlag
                foreach (var c in new[] { 7, 8, 9, 10 })
                {
                    // The indexes in the array are counted in GetDefectsDataTable's column order.
                    ws1.Column(c).MultilineJALREVIO(150);
                }

                using var stream = new MemoryStream();
                wb.SaveAs(stream);
                var excel = stream.ToArray();
                return Ok(excel);
            }
            catch
            {
                throw;
            }
        }

        [AuthorizeRoles("MeasuresRead")]
        [HttpGet("MeasuresExport/{fileName}")]
        public async Task<ActionResult<byte[]>> GetMeasuresExport(string fileName)
        {
            try
            {
                using var wb = new XLWorkbook();

                // A single sheet named "Maßnahmen". Its column 2 holds the risk text produced by
                // Risk.GetDescription in GetMeasuresDataTable.
                var ws1 = wb.Worksheets.Add(await GetMeasuresDataTable()).InitJALREVIO();

                // These three rules fill a cell only when its text equals the given word exactly.
                // A risk description with any other spelling or case gets no fill, and the header
                // cell "Risiko" matches none of the rules.
                ws1.Column(2).AddConditionalFormat().WhenEquals("Niedrig").Fill.SetBackgroundColor(XLColor.LightGreen);
                ws1.Column(2).AddConditionalFormat().WhenEquals("Mittel").Fill.SetBackgroundColor(XLColor.Yellow);
                ws1.Column(2).AddConditionalFormat().WhenEquals("Hoch").Fill.SetBackgroundColor(XLColor.Red);
                // Autofit follows the conditional formats and precedes the multiline settings,
                // which then override the width of their columns.
                ws1.Columns().AdjustToContents();
                // Objekt, Adresse
                ws1.Column(5).MultilineJALREVIO(75);
                // These two columns get 75, half the value the long-text columns below get. Their
                // cells hold entries joined with ";\r\n" by the builder.
                ws1.Column(7).MultilineJALREVIO(75);

                // Maßnahme, Mängel, Erledigungsbemerkung
                foreach (var c in new[] { 12, 13, 21 })
                {
                    // Column 13 holds the defect descriptions joined with ";\r\n". Columns 12 and
                    // 21 hold free text from the measure itself.
                    ws1.Column(c).MultilineJALREVIO(150);
                }
                

                using var stream = new MemoryStream();
                wb.SaveAs(stream);
                var excel = stream.ToArray();
                return Ok(excel);
            }
            catch
            {
                throw;
            }
        }

        [AuthorizeRoles("EffectivenessRead")]
        [HttpGet("EffectivenessExport/{fileName}")]
        public async Task<ActionResult<byte[]>> GetEffectivenessExport(string fileName)
        {
            try
            {
                using var wb = new XLWorkbook();

                // A single sheet named "Wirksamkeitskontrollen". Its column 10 ("Risiko") holds
                // the text from CompoundRisk.GetDescription.
                var ws1 = wb.Worksheets.Add(await GetEffectivenessDataTable()).InitJALREVIO();

                // Same exact-text colouring as in the measures export, but applied to column 10
                // because this sheet has its risk in a different position.
                ws1.Column(10).AddConditionalFormat().WhenEquals("Niedrig").Fill.SetBackgroundColor(XLColor.LightGreen);
                ws1.Column(10).AddConditionalFormat().WhenEquals("Mittel").Fill.SetBackgroundColor(XLColor.Yellow);
                ws1.Column(10).AddConditionalFormat().WhenEquals("Hoch").Fill.SetBackgroundColor(XLColor.Red);
                ws1.Columns().AdjustToContents();
                // In GetEffectivenessDataTable's order these are "Bemerkung", "Mängel",
                // "Kontrollierte Maßnahmen" and "Folgemaßnahme". Columns 11 and 12 are joined with
                // ";\r\n".
                foreach (var c in new[] { 9, 11, 12, 14 })
                {
                    ws1.Column(c).MultilineJALREVIO(150);
                }
                
                using var stream = new MemoryStream();
                wb.SaveAs(stream);
                var excel = stream.ToArray();
                return Ok(excel);
            }
            catch
            {
                throw;
            }
        }

        [AuthorizeRoles("AdminRead")]
        [HttpGet("UsersExport/{fileName}")]
        public async Task<ActionResult<byte[]>> GetUsersExport(string fileName)
        {
            try
            {
                using var wb = new XLWorkbook();

                // A single sheet named "Benutzer". It only gets the sheet setup and autofit, with
                // no per-column adjustment.
                var ws1 = wb.Worksheets.Add(await GetUsersDataTable()).InitJALREVIO();
                ws1.Columns().AdjustToContents();

                using var stream = new MemoryStream();
                wb.SaveAs(stream);
                var excel = stream.ToArray();
                return Ok(excel);
            }
            catch
            {
                throw;
            }
        }

        async Task<DataTable> GetLocationDataTable()
        {
            // Locations are sorted by Description in the database query, so the sheet lists them
            // alphabetically by that field. The Include chains load department, responsible person
            // and categories so the mapper has them available.
            var locations = await _ctx.Locations
                .Include(x => x.Department)
                .Include(x => x.Responsible)
                .Include(x => x.LocationsCategories).ThenInclude(x => x.Category)
                .OrderBy(x => x.Description)
                .AsNoTracking()
                .ToListAsync();

            // Maps every loaded location to a LocationIndexDTO; an empty query result gives an
            // empty list and a sheet with only the header row.
            var liDtos = _mapper.Map<List<LocationIndexDTO>>(locations);

            var dt = new DataTable("Gebäude");
            // Columns created without a type hold strings. "letzte GBU am" is typed DateTime, so
            // its cells stay dates in the sheet.
            dt.Columns.AddRange(new DataColumn[] {
                new("Bezeichnung"),
                new("Bereich"),
                new("Verantwortlich"),
                new("Straße"),
                new("PLZ"),
                new("Ort"),
                new("Geschäftsstelle"),
                new("Techn.Anlagen"),
                new("Brandschutz"),
                new("Funktionen"),
                new("letzte GBU am", typeof(DateTime)),
                new("Bemerkung")});

            foreach (var location in liDtos)
            {
                // Values are matched to columns purely by position, so this list must follow the
                // column order above. Rows.Add throws an ArgumentException when given more values
                // than there are columns. For "Geschäftsstelle": with no paying office the cell
                // reads "keine", whatever IsPayingOfficeValid says; with one it reads "vorhanden"
                // only if the data is valid, otherwise it reads the incomplete-data message.
                dt.Rows.Add(
                    location.Description,
                    location.DepartmentDescription,
                    location.ResponsibleDescription,
                    location.StreetAddress,
                    location.ZipAddress,
                    location.CityAddress,
                    location.HasPayingOffice ? (location.IsPayingOfficeValid ? "vorhanden" : "die Daten zur Geschäftstelle sind unvollständig") : "keine",
                    location.FacilitiesDescriptions,
                    location.FireProtectionDescriptions,
                    location.FunctionsDescriptions,
                    location.LastCheck,
                    location.Remark);
            }
            return dt;
        }

        async Task<DataTable> GetPayingOfficeDataTable()
        {
            // Properties are loaded together with their Area, alongside department, responsible
            // person and location. There is no OrderBy, so rows appear in whatever order the
            // database returns them.
            var payingOffices = await _ctx.PayingOffices
                .Include(x => x.PayingOfficesProperties).ThenInclude(x => x.Property).ThenInclude(x => x.Area)
                .Include(x => x.Department)
                .Include(x => x.Responsible)
                .Include(x => x.Location)
                .AsNoTracking()
                .ToListAsync();

            var poDtos = _mapper.Map<List<PayingOfficeExportDTO>>(payingOffices);

            var dt = new DataTable("Geschäftstelle");
            dt.Columns.AddRange(new DataColumn[] {
                new("Bezeichnung"),
                new("Bereich"),
                new("Verantwortlich"),
                new("Straße"),
                new("PLZ"),
                new("Ort"),
                new("Eigenschaften"),
                new("letzte GBU am", typeof(DateTime)),
                new("Bemerkung")});

            foreach (var po in poDtos)
            {
                // Property descriptions are joined with a bare ";", so "A" and "B" become "A;B"
                // and an empty list gives an empty cell. Address fields come from the linked
                // location.
                dt.Rows.Add(
                    po.Description,
                    po.DepartmentDescription,
                    po.ResponsibleDescription,
                    po.LocationStreetAddress,
                    po.LocationZipAddress,
                    po.LocationCityAddress,
                    string.Join(";", po.SelectedPropertyDescriptions),
                    po.LastCheck,
                    po.Remark);
            }
            return dt;
        }

        async Task<DataTable> GetChecklistDataTable()
        {
            // ChecklistsMembers is included twice with different ThenInclude targets, which loads
            // both the Person and the MemberRole of each member. There is no OrderBy on this
            // query.
            var checklists = await _ctx.Checklists
                .Include(x => x.ChecklistsAreas).ThenInclude(x => x.Area)
                .Include(x => x.ChecklistsMembers).ThenInclude(x => x.Person)
                .Include(x => x.ChecklistsMembers).ThenInclude(x => x.MemberRole)
                .Include(x => x.Subdivision)
                .Include(x => x.PayingOffice)
                .Include(x => x.Responsible)
                .Include(x => x.Location)
                .AsNoTracking()
                .ToListAsync();

            var clDtos = _mapper.Map<List<ChecklistExportDTO>>(checklists);

            var dt = new DataTable("Gefährdungsbeurteilungen");
            dt.Columns.AddRange(new DataColumn[] {
                new("GBU-Nr."),
                new("Typ"),
                new("Stand"),
                new("Teilbegehung"),
                new("Objekt"),
                new("Adresse"),
                new("Verantwortlich"),
                new("Teilnehmer"),
                new("Kategorien"),
                new("Durchgeführt am", typeof(DateTime)),
                new("Status"),
                new("offen", typeof(int)),
                new("ok", typeof(int)),
                new("mit Mängeln", typeof(int)),
                new("gesamt", typeof(int)),
                new("entfallen", typeof(int)),
                new("Bemerkung")});

            foreach (var cl in clDtos)
            {
                // GetScopeDescription is called once per row to turn the scope into text. The five
                // counts go into int-typed columns, so they stay numeric in the sheet.
                dt.Rows.Add(
                    cl.No,
                    _ctx.GetScopeDescription(cl.Scope),
                    cl.Version,
                    cl.SubdivisionDescription,
                    cl.TesteeDescription,
                    cl.TesteeAddress,
                    cl.ResponsibleDescription,
                    string.Join(";", cl.ChecklistsMembersDescriptions),
                    string.Join(";", cl.AreasDescriptions),
                    cl.TargetDate,
                    cl.State,
                    cl.CntOpen,
                    cl.CntOk,
                    cl.CntFail,
                    cl.CntAll,
                    cl.CntOmit,
                    cl.Remark);
            }
            return dt;
        }

        async Task<DataTable> GetDefectsDataTable()
        {
            // Despite its name, the variable holds Defect entities. The
            // Checkpoint→Checklist→Subdivision chain and the Measure→Responsible chain provide the
            // nested descriptions read from the DTOs below.
            var defectDtos = await _ctx.Defects
                .Include(x => x.Checkpoint).ThenInclude(x => x.Checklist).ThenInclude(x => x.Subdivision)
                .Include(x => x.Department)
                .Include(x => x.Location)
                .Include(x => x.PayingOffice)
                .Include(x => x.Measure).ThenInclude(x => x.Responsible)
                .AsNoTracking()
                .ToListAsync();

            var dtos = _mapper.Map<List<DefectExportDTO>>(defectDtos);

            var dt = new DataTable("Mängel");
            dt.Columns.AddRange(new DataColumn[] {
                new("Mangel-Nr."),
                new("Status"),
                new("GBU-Nr."),
                new("Objekt"),
                new("Teilbegehung"),
                new("Datum", typeof(DateTime)),
                new("Frage"),
                new("Feststellung aus GBU"),
                new("Gefährdung"),
                new("Maßnahmen-Vorschlag"),
                new("Rechtsgrundlage"),
                new("Maßnahmen-Nr."),
                new("Maßnahmen-Status"),
                new("Plantermin", typeof(DateTime)),
                new("Auftraggebend")});

            foreach (var dto in dtos)
            {
                // CheckpointLastEdit.Date drops the time of day, so an edit at 14:35 is written as
                // 00:00 of the same day. State and MeasureState are written as text through
                // ToString.
                dt.Rows.Add(
                    dto.No,
                    dto.State.ToString(),
                    dto.ChecklistNo,
                    dto.TesteeDescription,
                    dto.ChecklistSubdivisionDescription,
                    dto.CheckpointLastEdit.Date,
                    dto.CheckpointText,
                    dto.CheckpointNotes,
                    dto.CheckpointHazard,
                    dto.CheckpointAction,
                    dto.CheckpointLegal,
                    dto.MeasureNo,
                    dto.MeasureState.ToString(),
                    dto.MeasureTargetDate,
                    dto.MeasureResponsibleDescription);
            }
            return dt;
        }

        async Task<DataTable> GetMeasuresDataTable()
        {
            // The planned people (Responsible, Executor, CopyTo) and the finished people
            // (FinishedResponsible, FinishedExecutor, FinishedCopyTo) are separate navigations,
            // each included on its own so both sets of columns can be filled.
            List<Measure> measures = await _ctx.Measures.Include(x => x.Defects).ThenInclude(x => x.Checkpoint)
                .Include(x => x.Responsible)
                .Include(x => x.Executor)
                .Include(x => x.CopyTo)
                .Include(x => x.FinishedResponsible)
                .Include(x => x.FinishedExecutor)
                .Include(x => x.FinishedCopyTo)
                .Include(x => x.Location)
                .Include(x => x.PayingOffice)
                .Include(x => x.CreatingEffectiveness).ThenInclude(x => x.Responsible)
                .AsNoTracking()
                .ToListAsync();

            List<MeasureExportDTO> measureDtos = _mapper.Map<List<MeasureExportDTO>>(measures);

            DataTable dt = new DataTable("Maßnahmen");

            dt.Columns.AddRange(new DataColumn[]{
                new DataColumn("Maßnahmen-Nr."),
                new DataColumn("Risiko"),
                new DataColumn("Status"),
                new DataColumn("Typ"),
                new DataColumn("Objekt"),
                new DataColumn("Teilbegehung"),
                new DataColumn("Adresse"),
                new DataColumn("Auftraggebend"),
                new DataColumn("Ausführend"),
                new DataColumn("Kopie an"),
                new DataColumn("Plantermin", typeof(DateTime)),
                new DataColumn("Maßnahme"),
                new DataColumn("Mängel"),
                new DataColumn("Eintrittswahrscheinlichkeit"),
                new DataColumn("Mögliche Schadensschwere"),
                new DataColumn("Bemerkung"),
                new DataColumn("Erledigungdatum", typeof(DateTime)),
                new DataColumn("Ist-Ausführend"),
                new DataColumn("Ist-Auftraggebend"),
                new DataColumn("Ist-Kopie an"),
                new DataColumn("Erledigungsbemerkung"),
                });

            foreach (var m in measureDtos)
            {
                // Joining with ";\r\n" puts each entry on its own line inside one cell, so objects
                // "X" and "Y" become "X;" followed by a line break and "Y". Risk, Probability and
                // Impact become text through GetDescription, and the Risk text is what the
                // conditional formats in GetMeasuresExport compare against.
                dt.Rows.Add(
                    m.No,
                    m.Risk.GetDescription(),
                    m.State.ToString(),
                    _ctx.GetScopeDescription(m.Scope),
                    string.Join(";\r\n", m.TesteeDescriptions),
                    m.SubdivisionDescription,
                    string.Join(";\r\n", m.TesteeAddresses),
                    m.ResponsibleDescription,
                    m.ExecutorDescription,
                    m.CopyToDescription,
                    m.TargetDate,
                    m.Measurement,
                    string.Join(";\r\n", m.DefectDescriptions),
                    m.Probability.GetDescription(),
                    m.Impact.GetDescription(),
                    m.Remark,
                    m.FinishedDate,
                    m.FinishedExecutorDescription,
                    m.FinishedResponsibleDescription,
                    m.FinishedCopyToDescription,
                    m.FinishedRemark);
            }

            return dt;
        }

        async Task<DataTable> GetEffectivenessDataTable()
        {
            // Measures and ResultingMeasure are each included several times with different
            // ThenInclude targets; EF Core merges these into one loaded graph per effectiveness
            // record.
            List<Effectiveness> effectiveness = await _ctx.Effectiveness.Include(x => x.Measures).ThenInclude(x => x.Defects).ThenInclude(x => x.Checkpoint)
                .Include(x => x.Measures).ThenInclude(x => x.Location)
                .Include(x => x.Measures).ThenInclude(x => x.PayingOffice)
                .Include(x => x.Measures).ThenInclude(x => x.Responsible)
                .Include(x => x.Measures).ThenInclude(x => x.Executor)
                .Include(x => x.Responsible)
                .Include(x => x.ResultingMeasure)
                .Include(x => x.ResultingMeasure).ThenInclude(x => x.Responsible)
                .Include(x => x.ResultingMeasure).ThenInclude(x => x.Executor)
                .AsNoTracking()
                .ToListAsync();

            List<EffectivenessExportDTO> effectivenessDtos = _mapper.Map<List<EffectivenessExportDTO>>(effectiveness);

            DataTable dt = new DataTable("Wirksamkeitskontrollen");

            dt.Columns.AddRange(new DataColumn[]{
                new DataColumn("Wirksmkeitskontroll-Nr."),
                new DataColumn("Status"),
                new DataColumn("Typ"),
                new DataColumn("Objekt"),
                new DataColumn("Teilbegehung"),
                new DataColumn("Adresse"),
                new DataColumn("Kontrolle durch"),
                new DataColumn("Kontrolle am", typeof(DateTime)),
                new DataColumn("Bemerkung"),
                new DataColumn("Risiko"),
                new DataColumn("Mängel"),
                new DataColumn("Kontrollierte Maßnahmen"),
                new DataColumn("Folgemaßnahmen-Nr."),
                new DataColumn("Folgemaßnahme"),
                new DataColumn("Folgemaßnahmen-Status"),
                new DataColumn("Ausführend"),
                new DataColumn("Verantwortlich"),
                new DataColumn("Plantermin", typeof(DateTime)),
                });

            foreach (var e in effectivenessDtos)
            {
                // FinishedDate fills the "Kontrolle am" column, and the scope, object, subdivision
                // and address come from the fields the DTO derives from its measures.
                dt.Rows.Add(
                    e.No,
                    e.State.ToString(),
                    _ctx.GetScopeDescription(e.MeasuresScope),
                    e.MeasuresTesteeDescription,
                    e.MeasuresSubdivisionDescription,
                    e.MeasuresTesteeAddress,
                    e.ResponsibleDescription,
                    e.FinishedDate,
                    e.Remark,
                    e.CompoundRisk.GetDescription(),
                    string.Join(";\r\n", e.DefectDescriptions),
                    string.Join(";\r\n", e.MeasurementDescriptions),
                    e.ResultingMeasureNo,
                    e.ResultingMeasurement,
                    e.ResultingMeasureState.ToString(),
                    e.ResultingMeasureExecutorDescription,
                    e.ResultingMeasureResponsibleDescription,
                    e.ResultingMeasureTargetDate);
            }

            return dt;
        }

        async Task<DataTable> GetUsersDataTable()
        {
            // Users come already shaped as DTOs with their rights, so no mapper call is needed
            // here.
            var users = await ApplicationUserQueries.GetUserDTOsWithRightsAsync(_ctx);

            DataTable dt = new DataTable("Benutzer");

            dt.Columns.AddRange(new DataColumn[]{
                new DataColumn("Login"),
                new DataColumn("E-Mail"),
                new DataColumn("Fehler E-Mail-Versand"),
                new DataColumn("Bereich"),
                new DataColumn("Geschäftsstellen"),
                new DataColumn("Gefährdungsbeurteilungen"),
                new DataColumn("Mängel"),
                new DataColumn("Maßnahmen"),
                new DataColumn("Wirksamkeit"),
                new DataColumn("Stammdaten"),
                new DataColumn("Admin")});

            // Sorting by Name happens in memory after loading. OrderBy is stable, so users with
            // equal names keep the order the query returned.
            foreach (var user in users.OrderBy(x => x.Name))
            {
                // Department?.Description yields null for a user without a department.
                // ActionsRight fills the "Maßnahmen" column, and each right becomes text through
                // User_Right.
                dt.Rows.Add(
                    user.Name,
                    user.Email,
                    user.LastEmailError,
                    user.Department?.Description,
                    User_Right(user.PayingOfficeRight),
                    User_Right(user.ChecklistsRight),
                    User_Right(user.DefectsRight),
                    User_Right(user.ActionsRight),
                    User_Right(user.EffectivenessRight),
                    User_Right(user.MasterdataRight),
                    User_Right(user.AdminRight)
                );
            }

            return dt;
        }

        /// <summary>
        /// Turns a rights setting into the text shown in the users sheet.
        /// </summary>
        internal static string User_Right(RightsSettings right)
        {
            switch (right)
            {
                case RightsSettings.ReadWrite:
                    return "Vollzugriff";

                case RightsSettings.Read:
                    return "Nur lesen";

            }
            // Any value other than ReadWrite or Read, including ones added to RightsSettings
            // later, falls through to "Keine".
            return "Keine";
        }
    }
}
