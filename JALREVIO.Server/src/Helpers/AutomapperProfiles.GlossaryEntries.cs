/*
 * Declares the AutoMapper rules that convert the inspection domain entities (locations, companies,
 * paying offices, checklists, measures, defects, effectiveness reviews and glossary entries) to
 * and from their DTO, export, report and e-mail shapes. Every rule is registered in the one
 * constructor, and most rules only name the members whose values must be flattened, filtered,
 * sorted or formatted. All other members are left to AutoMapper's match-by-name convention. Some
 * rules lean on static helpers from TranslationService, MeasureRiskTranslationService and
 * GetrecommendedVerificationPeriod to turn enum values into display text or month counts.
 */
using AutoMapper;
using JALREVIO.Server.Helpers.Translators;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;

namespace JALREVIO.Server.Helpers
{
    public partial class AutomapperProfiles : Profile
    {
        /// <summary>
        /// Each CreateMap call records a rule for one source and destination type pair. Map calls
        /// elsewhere pick the rule by that pair, so a type pair declared here must not be removed
        /// while callers still map it.
        /// </summary>
        public AutomapperProfiles()
        {
            #region Общие маппинги
            //1.1.Для персон
            CreateMap<Person, Person>()
            .ForMember(x => x.Department, src => src.MapFrom(y => y.Department))
            .ForMember(x => x.MemberRole, src => src.MapFrom(y => y.MemberRole))
            .ForMember(x => x.Signature, src => src.MapFrom(y => y.Signature));
            #endregion
            #region Маппинги для справочников

            #region Объекты проверки

            // Same-type map for copying one Location onto another, with Department mapped
            // explicitly alongside the by-name members.
            CreateMap<Location, Location>()
           .ForMember(x => x.Department, src => src.MapFrom(y => y.Department));

            // The three text columns come from the same LocationsCategories list, split by
            // category Type and joined with ", " in ascending Sort order. For example, Documents
            // categories with Sort 2 "B" and Sort 1 "A" give "A, B". A location with no category
            // of a type gets an empty string for that column.
            CreateMap<Location, LocationIndexDTO>()
            .ForMember(x => x.Categories, src => src.MapFrom(src => string.Join(", ", src.LocationsCategories.Where(x => x.Category.Type == LocationCategoryIndexNames.Documents).OrderBy(x => x.Category.Sort).Select(x => x.Category.Description))))
            .ForMember(x => x.Type1, src => src.MapFrom(src => string.Join(", ", src.LocationsCategories.Where(x => x.Category.Type == LocationCategoryIndexNames.Rooms).OrderBy(x => x.Category.Sort).Select(x => x.Category.Description))))
            .ForMember(x => x.Object, src => src.MapFrom(src => string.Join(", ", src.LocationsCategories.Where(x => x.Category.Type == LocationCategoryIndexNames.Objects).OrderBy(x => x.Category.Sort).Select(x => x.Category.Description))));

            // Builds the pick list of areas sorted by description. Every entry starts with Include
            // = false, so the caller must set the selection itself.
            CreateMap<Location, LocationSelectDTO>().ForMember(x => x.AvailableAreas, src => src.MapFrom(up => up.LocationsAreas.OrderBy(x => x.Area.Description).Select(x => new IncludedAreaDTO { AreaId = x.AreaId, AreaDescription = x.Area.Description, Include = false }).ToList()));

            CreateMap<LocationDTO, Location>()
                .ForMember(x => x.Department, src => src.MapFrom(up => up.Department))
                .ForMember(x => x.Documents, src => src.MapFrom(up => up.Documents))
                .ForMember(x => x.Signature, src => src.MapFrom(up => up.Signature));
            CreateMap<LocationDTO, Location>().IncludeBase<LocationDTO, Entity>();
            #endregion
            #region Проверяемые организации

            // Company keeps its areas through the CompaniesAreas join rows, so the DTO list is
            // made by taking each row's Area.
            CreateMap<Company, CompanyDTO>().ForMember(x => x.AvailableAreas, src => src.MapFrom(up => up.CompaniesAreas.Select(z => z.Area).ToList()));

            CreateMap<CompanyDTO, Company>()
            .ForMember(x => x.Department, src => src.MapFrom(up => up.Department))
            .ForMember(x => x.Signature, src => src.MapFrom(up => up.Signature))
            .ForMember(x => x.Documents, src => src.MapFrom(up => up.Documents))
            .ForMember(x => x.AvailableAreas, src => src.MapFrom(up => up.AvailableAreas));
            CreateMap<CompanyDTO, Company>().IncludeBase<CompanyDTO, Entity>();
            #endregion
            #region Отделения фондов

            CreateMap<PayingOfficeDTO, PayingOffice>()
                .ForMember(x => x.Properties, src => src.MapFrom(up => up.Properties))
                .ForMember(x => x.AvailableAreas, src => src.MapFrom(up => up.AvailableAreas))
                .ForMember(x => x.Department, src => src.MapFrom(up => up.Department))
                .ForMember(x => x.Inspector, src => src.MapFrom(up => up.Inspector))
                .ForMember(x => x.Location, src => src.MapFrom(up => up.Location));

            CreateMap<PayingOfficeDTO, PayingOffice>().IncludeBase<PayingOfficeDTO, Entity>();

            // The DTO's PropertyId becomes the join row's PayingOfficePropertyId, which links the
            // office to the catalog property. The office-specific MaxSampleSize and Remark are
            // stored on the join row.
            CreateMap<PayingOfficePropertyDTO, PayingOfficesProperties>()
                .ForMember(x => x.PayingOfficePropertyId, src => src.MapFrom(up => up.PropertyId))
                .ForMember(x => x.MaxSampleSize, src => src.MapFrom(up => up.MaxSampleSize))
                .ForMember(x => x.Remark, src => src.MapFrom(up => up.Remark));

            // Properties are ordered first by the Id of their area and then by the property Id.
            // Rows of one area therefore stay together in a stable order.
            CreateMap<PayingOffice, PayingOfficeDTO>()
                .ForMember(x => x.Properties, src => src.MapFrom(up => up.Properties.OrderBy(y => y.PayingOfficeProperty.Area.Id).ThenBy(y => y.PayingOfficeProperty.Id)));

            // Area names are sorted alphabetically. Remarks are gathered per property: all remarks
            // of all that property's area questions are sorted by RemarkType, then SortFactor,
            // then turned into (MinRiskValue, Remark) pairs. The per-property lists are then
            // concatenated in the order of Properties.
            CreateMap<PayingOffice, PayingOfficeListDTO>()
                .ForMember(x => x.AvailableAreas, src => src.MapFrom(up => up.PayingOfficesAreas.OrderBy(x => x.Area.Description).Select(x => x.Area.Description).ToList()))
                .ForMember(x => x.Remarks, src => src.MapFrom(up => up.Properties.SelectMany(x => x.PayingOfficeProperty.AreaQuestions.SelectMany(y => y.Remarks).OrderBy(x => x.RemarkType).ThenBy(x => x.SortFactor).Select(x => new KeyValuePair<int, string>(x.MinRiskValue, x.Remark)).ToList()).ToList()));

            // Same area-name projection as the list DTO, sorted by description.
            CreateMap<PayingOffice, PayingOfficeExportDTO>()
           .ForMember(x => x.AvailableAreas, src => src.MapFrom(up => up.PayingOfficesAreas.OrderBy(x => x.Area.Description).Select(x => x.Area.Description).ToList()));

            // Same pick-list shape as for locations, with every area starting unselected.
            CreateMap<PayingOffice, PayingOfficeSelectDTO>().ForMember(x => x.AvailableAreas, src => src.MapFrom(up => up.PayingOfficesAreas.OrderBy(x => x.Area.Description).Select(x => new IncludedAreaDTO { AreaId = x.AreaId, AreaDescription = x.Area.Description, Include = false }).ToList()));

            // AvailableRiskValues collects the MinRiskValue of every remark of every area
            // question. The values are unsorted, and repeats are kept. Area questions are ordered
            // by their caption's Sort value.
            CreateMap<PayingOfficeProperty, PayingOfficePropertyDTO>()
                .ForMember(x => x.PropertyId, src => src.MapFrom(up => up.Id))
                .ForMember(x => x.Area, src => src.MapFrom(y => y.Area))
                .ForMember(x => x.AvailableRiskValues, src => src.MapFrom(up => up.AreaQuestions.SelectMany(x => x.Remarks.Select(y => y.MinRiskValue)).ToList()))
                .ForMember(x => x.AreaQuestions, src => src.MapFrom(up => up.AreaQuestions.OrderBy(x => x.Caption.Sort)));

            // Flattens a per-office join row into the catalog-property DTO. Every descriptive
            // field is read from the linked PayingOfficeProperty and its Area, and Remark comes
            // from the join row itself. This is the reverse direction of the map from
            // PayingOfficePropertyDTO to PayingOfficesProperties.
            CreateMap<PayingOfficesProperties, PayingOfficePropertyDTO>()
                .ForMember(x => x.AreaId, src => src.MapFrom(up => up.PayingOfficeProperty.Area.Id))
                .ForMember(x => x.Place, src => src.MapFrom(up => up.PayingOfficeProperty.Area.Description))
                .ForMember(x => x.Area, src => src.MapFrom(up => up.PayingOfficeProperty.Area))
                .ForMember(x => x.PropertyId, src => src.MapFrom(up => up.PayingOfficeProperty.Id))
                .ForMember(x => x.PropertyType, src => src.MapFrom(up => up.PayingOfficeProperty.PropertyType))
                .ForMember(x => x.RiskType, src => src.MapFrom(up => up.PayingOfficeProperty.RiskType))
                .ForMember(x => x.SortFactor, src => src.MapFrom(up => up.PayingOfficeProperty.SortFactor))
                .ForMember(x => x.Unit, src => src.MapFrom(up => up.PayingOfficeProperty.Unit))
                .ForMember(x => x.MinSampleSize, src => src.MapFrom(up => up.PayingOfficeProperty.MinSampleSize))
                .ForMember(x => x.MaxSampleSize, src => src.MapFrom(up => up.PayingOfficeProperty.MaxSampleSize))
                .ForMember(x => x.DefectsExample, src => src.MapFrom(up => up.PayingOfficeProperty.DefectsExample))
                .ForMember(x => x.FreeFormRemark, src => src.MapFrom(up => up.PayingOfficeProperty.FreeFormRemark))
                .ForMember(x => x.RemarkType, src => src.MapFrom(up => up.PayingOfficeProperty.RemarkType))
                .ForMember(x => x.AvailableRiskValues, src => src.MapFrom(up => up.PayingOfficeProperty.AreaQuestions.SelectMany(x => x.Remarks.Select(y => y.MinRiskValue))))
                .ForMember(x => x.Remark, src => src.MapFrom(x => x.Remark))
                .ForMember(x => x.AreaQuestions, src => src.MapFrom(x => x.PayingOfficeProperty.AreaQuestions.OrderBy(y => y.Caption.Sort)));
            #endregion

            #region Проверочные листы

            // AvailableAreas on the DTO is written into the ChecklistsAreas join collection, and
            // the related objects are mapped member by member.
            CreateMap<ChecklistDTO, Checklist>()
                .ForMember(x => x.Department, src => src.MapFrom(up => up.Department))
                .ForMember(x => x.Location, src => src.MapFrom(up => up.Location))
                .ForMember(x => x.Checker, src => src.MapFrom(up => up.Checker))
                .ForMember(x => x.PayingOffice, src => src.MapFrom(up => up.PayingOffice))
                .ForMember(x => x.ChecklistsAreas, src => src.MapFrom(up => up.AvailableAreas));

            // Join rows are turned into ChecklistAreasDTO items sorted by area description,
            // carrying the per-area Remark.
            CreateMap<Checklist, ChecklistDTO>()
                .ForMember(x => x.AvailableAreas, src => src.MapFrom(up => up.ChecklistsAreas.OrderBy(x => x.Area.Description).Select(x => new ChecklistAreasDTO { AreaId = x.AreaId, AreaDescription = x.Area.Description, Remark = x.Remark }).ToList()))
                .ForMember(x => x.Location, src => src.MapFrom(up => up.Location))
                .ForMember(x => x.PayingOffice, src => src.MapFrom(up => up.PayingOffice));

            // The outcome is an empty string when there is no DiscrepancyAct or no effectiveness
            // record. Otherwise, if the act reports a discrepancy, it is the latest effectiveness
            // EndDate, taken as the last item after sorting ascending. Without a discrepancy it is
            // the checklist's BeginDate. Dates are formatted as dd.MM.yyyy.
            CreateMap<Checklist, ChecklistListDTO>()
                .ForMember(x => x.AvailableAreas, src => src.MapFrom(up => up.ChecklistsAreas.OrderBy(x => x.Area.Description).Select(x => new ChecklistAreasDTO { AreaId = x.AreaId, AreaDescription = x.Area.Description, Remark = x.Remark }).ToList()))
                .ForMember(x => x.ChecklistCelebrationOutcome, src => src.MapFrom(up => up.DiscrepancyAct == null || !up.Effectivenesses.OrderBy(x => x.EndDate).Select(x => x.EndDate).Any() ? "" : up.DiscrepancyAct.HaveDiscrepancy ? up.Effectivenesses.OrderBy(x => x.EndDate).Select(x => x.EndDate).Last()?.ToString("dd.MM.yyyy") : up.BeginDate.ToString("dd.MM.yyyy")));

            // Export carries only the area descriptions, sorted alphabetically.
            CreateMap<Checklist, ChecklistExportDTO>()
                .ForMember(x => x.AvailableAreas, src => src.MapFrom(up => up.ChecklistsAreas.OrderBy(x => x.Area.Description).Select(x => x.Area.Description)));

            // Each member line reads as the translated role, then ": ", then surname, name and
            // patronymic separated by spaces. Checkpoints are the defects of all measures, with
            // measures taken in Id order. The checker's short name is built from the Checker's
            // three name parts, which are read with a null-forgiving operator.
            CreateMap<Checklist, ChecklistRTO>()
                .ForMember(x => x.Members, src => src.MapFrom(up => up.Testees.Select(z => new ChecklistMemberRTO { MemberData = TranslationService.MemberRoleTranslate(z.MemberRole) + ": " + z.Surname + " " + z.Name + " " + z.Patronymic })))
                .ForMember(x => x.Checkpoints, src => src.MapFrom(up => up.Measures.OrderBy(x => x.Id).SelectMany(x => x.Defects)))
                .ForMember(x => x.CheckerShortName, src => src.MapFrom(up => TranslationService.GetShortFormFio(up.Checker!.Surname, up.Checker.Name, up.Checker.Patronymic)));
            // ResponseType is mapped through the ResponseType to ResponseTypeRTO rule declared
            // next.
            CreateMap<Checkpoint, CheckpointRTO>()
                .ForMember(x => x.ResponseType, src => src.MapFrom(up => up.ResponseType));
            CreateMap<ResponseType, ResponseTypeRTO>();
            CreateMap<PayingOfficesProperties, PayingOfficePropertyRTO>()
                .ForMember(x => x.PayingOffice, src => src.MapFrom(up => up.PayingOffice));
            // Defects are flattened across measures in ascending measure Id order, the same
            // ordering used for the checklist report's checkpoints.
            CreateMap<Checklist, ChecklistDefectsRTO>()
                .ForMember(x => x.Defects, src => src.MapFrom(up => up.Measures.OrderBy(x => x.Id).SelectMany(x => x.Defects)));
            #endregion

            #region Предписания

            // Empty Title, CheckObject or Subobject strings become null in the DTO, so consumers
            // see a missing value rather than an empty one.
            CreateMap<Defect, DefectDTO>()
                .ForMember(x => x.Title, src => src.MapFrom(up => up.Title.Length == 0 ? null : up.Title))
                .ForMember(x => x.CheckObject, src => src.MapFrom(up => up.CheckObject.Length == 0 ? null : up.CheckObject))
                .ForMember(x => x.Subobject, src => src.MapFrom(up => up.Subobject.Length == 0 ? null : up.Subobject));

            // The deadline text prefers the measure's Prolongation date. If that is unset, a
            // defect with no ProlongationDate gives "". If ProlongationDate differs from Deadline,
            // the text is "Продлено до " plus ProlongationDate; if they are equal, it is the
            // Deadline itself. All dates use the dd.MM.yyyy format.
            CreateMap<Defect, DefectExportDTO>()
               .ForMember(x => x.Organization, src => src.MapFrom(up => up.Measure.CheckList.Location.Caption))
               .ForMember(x => x.RiskValue, src => src.MapFrom(up => up.Measure.RiskValue))
               .ForMember(x => x.Deadline, src => src.MapFrom(up => (up.Measure.Prolongation == null ? null : ((DateTime)up.Measure.Prolongation).ToString("dd.MM.yyyy")) ?? (up.ProlongationDate == null ? "" : up.ProlongationDate != up.Deadline ? "Продлено до " + ((DateTime)up.ProlongationDate).ToString("dd.MM.yyyy") : ((DateTime)up.Deadline).ToString("dd.MM.yyyy"))));
            #endregion
            #region Меры

            // Defects are sorted by SampleNumberDisplay and built directly as DefectDTO objects
            // from seven fields. The Defect to DefectDTO rule with its empty-to-null handling is
            // not what fills them here.
            CreateMap<Measure, MeasureDTO>().ForMember(x => x.Defects, src => src.MapFrom(up => up.Defects.OrderBy(y => y.SampleNumberDisplay).Select(X => new DefectDTO { Title = X.Title, CheckObject = X.CheckObject, Subobject = X.Subobject, DefectExamples = X.DefectExamples, CheckDocument = X.CheckDocument, DefectType = X.DefectType, Id = X.Id })));

            // Export defects are sorted by SampleNumber and carry only Title and CheckObject.
            // RiskType is translated text, or "" when unset. Fact is a dd.MM.yyyy date, or "" when
            // unset. Each testee becomes a "Surname Name Patronymic" string.
            CreateMap<Measure, MeasureExportDTO>().ForMember(x => x.Defects, src => src.MapFrom(up => up.Defects.OrderBy(y => y.SampleNumber).Select(X => new DefectExportDTO { Title = X.Title, CheckObject = X.CheckObject }))).ForMember(x => x.RiskType, src => src.MapFrom(up => up.RiskType != null ? MeasureRiskTranslationService.MeasureTypeTranslate((MeasureRiskType)up.RiskType) : "")).ForMember(x => x.Fact, src => src.MapFrom(up => up.Fact != null ? ((DateTime)up.Fact).ToString("dd.MM.yyyy") : "")).ForMember(x => x.Testees, src => src.MapFrom(up => up.Testees.Select(x => x.Surname + " " + x.Name + " " + x.Patronymic).ToList()));

            // Inspected and InspectedObject both take the location caption. Months is 0 when
            // ConformityLevel is null; otherwise it comes from GetrecommendedVerificationPeriod.
            // Authority falls back to "" when the checklist has no YearPlan. CheckingBody is the
            // measure's own department, translated.
            CreateMap<Measure, MeasureRTO>()
               .ForMember(x => x.Inspected, src => src.MapFrom(up => up.CheckList.Location.Caption))
               .ForMember(x => x.InspectedObject, src => src.MapFrom(up => up.CheckList.Location.Caption))
               .ForMember(x => x.Months, src => src.MapFrom(up => up.ConformityLevel == null ? 0 : GetrecommendedVerificationPeriod((MeasureConformity)up.ConformityLevel)))
               .ForMember(x => x.Authority, src => src.MapFrom(up => up.CheckList.YearPlan != null ? TranslationService.DepartmentTranslate(up.CheckList.YearPlan.Department) : ""))
               .ForMember(x => x.ToDefectEliminate, src => src.MapFrom(up => up.Toooltip))
               .ForMember(x => x.ToReviewCompliance, src => src.MapFrom(up => up.ToEffectivenesstip))
               .ForMember(x => x.Defects, src => src.MapFrom(up => up.Defects))
               .ForMember(x => x.CheckingBody, src => src.MapFrom(up => TranslationService.DepartmentTranslate(up.Department)));
            #endregion
            #region Рассылка актов

            // Same report fields as MeasureRTO, except that Authority reads YearPlan with a
            // null-forgiving operator and has no "" fallback. The mapping adds the sending state
            // and the attachment list.
            CreateMap<Measure, MeasureEmailDTO>()
           .ForMember(x => x.Inspected, src => src.MapFrom(up => up.CheckList.Location.Caption))
           .ForMember(x => x.InspectedObject, src => src.MapFrom(up => up.CheckList.Location.Caption))
           .ForMember(x => x.Months, src => src.MapFrom(up => up.ConformityLevel == null ? 0 : GetrecommendedVerificationPeriod((MeasureConformity)up.ConformityLevel)))
           .ForMember(x => x.Authority, src => src.MapFrom(up => TranslationService.DepartmentTranslate(up.CheckList.YearPlan!.Department)))
           .ForMember(x => x.ToDefectEliminate, src => src.MapFrom(up => up.Toooltip))
           .ForMember(x => x.ToReviewCompliance, src => src.MapFrom(up => up.ToEffectivenesstip))
           .ForMember(x => x.Defects, src => src.MapFrom(up => up.Defects))
           .ForMember(x => x.Testees, src => src.MapFrom(up => up.Testees))
           .ForMember(x => x.IsNeedSend, src => src.MapFrom(up => (up.Document == null || up.Document.isRemoved || (!up.Effectivenesses.Any() && (up.ConformityLevel == MeasureConformity.BeyondTheConformity || up.ConformityLevel == MeasureConformity.ImmediateRisk))) ? false : true))
           .ForMember(x => x.DocumentIsCreated, src => src.MapFrom(up => up.Document != null && !up.Document.isRemoved ? true : false))
           .ForMember(x => x.IsSent, src => src.MapFrom(up => up.Document!.isSended))
           .ForMember(x => x.Attachments, src => src.MapFrom(up => up.MeasuresFileEntries.Where(x => x.EntryType == MeasuresSingleFile.ScanDocument).Select(x => new AttachmentDTO { FileName = x.EntryFileName, ContentType = x.EntryContentType, Path = Directory.GetCurrentDirectory() + @"\Files\Measures\" + x.EntryId.ToString() + x.EntryPath })));



            // Incoming uploaded documents are written into MeasuresFileEntries, and TesteesCount
            // and Defects are mapped explicitly.
            CreateMap<MeasureDTO, Measure>()
                .ForMember(x => x.Defects, src => src.MapFrom(up => up.Defects))
                .ForMember(x => x.TesteesCount, src => src.MapFrom(up => up.TesteesCount))
                .ForMember(x => x.MeasuresFileEntries, src => src.MapFrom(up => up.Documents));
            #endregion
            #region Оценки эффективности

            // Measures are listed in ascending Id order so the DTO order is stable.
            CreateMap<Effectiveness, EffectivenessDTO>()
                .ForMember(x => x.Measures, src => src.MapFrom(up => up.Measures.OrderBy(y => y.Id).ToList()));

            // Uploaded Documents become EffectivenessFileEntries, mirroring the measure mapping.
            CreateMap<EffectivenessDTO, Effectiveness>()
                .ForMember(x => x.Measures, src => src.MapFrom(up => up.Measures))
                .ForMember(x => x.EffectivenessFileEntries, src => src.MapFrom(up => up.Documents));

            // Location lists the caption of every measure's location, one per measure, so repeats
            // are possible. RiskType is the first measure's value, or the default when there are
            // no measures. Fact joins, with ", ", the dd.MM.yyyy dates of signatures that are
            // signed and have a Fact.
            CreateMap<Effectiveness, EffectivenessExportDTO>()
              .ForMember(x => x.Location, src => src.MapFrom(up => up.Measures.Select(x => x.CheckList.Location.Caption)))
              .ForMember(x => x.RiskType, src => src.MapFrom(up => up.Measures.Select(x => x.RiskType).FirstOrDefault()))
              .ForMember(x => x.Fact, src => src.MapFrom(up => string.Join(", ", up.Signatures.Where(x => x.IsSign && x.Fact != null).Select(x => $"{x.Fact:dd.MM.yyyy}"))));

            #endregion
            #region Тестируемые

            // Each of the four name fields repeats the same lookup: the testee of the defect's
            // measure whose Id equals the defect's SampleNumber. The lookup result is dereferenced
            // with a null-forgiving operator.
            CreateMap<Defect, TesteeDTO>().ForMember(x => x.Surname, src => src.MapFrom(up => up.Measure.Testees.FirstOrDefault(x => x.Id == up.SampleNumber)!.Surname)).ForMember(x => x.Name, src => src.MapFrom(up => up.Measure.Testees.FirstOrDefault(x => x.Id == up.SampleNumber)!.Name)).ForMember(x => x.Patronymic, src => src.MapFrom(up => up.Measure.Testees.FirstOrDefault(x => x.Id == up.SampleNumber)!.Patronymic)).ForMember(x => x.Seed, src => src.MapFrom(up => up.Measure.Testees.FirstOrDefault(x => x.Id == up.SampleNumber)!.Seed));

            // Every copied field comes from the DTO's nested Testee, which is read with a
            // null-forgiving operator.
            CreateMap<DefectDTO, TesteeDTO>()
                .ForMember(x => x.Seed, src => src.MapFrom(up => up.Testee!.Seed))
                .ForMember(x => x.Name, src => src.MapFrom(up => up.Testee!.Name))
                .ForMember(x => x.Prev, src => src.MapFrom(up => up.Testee!.Prev))
                .ForMember(x => x.Surname, src => src.MapFrom(up => up.Testee!.Surname));
            #endregion
            #region Единица проверки

            // Matched purely by member names, with no custom rules.
            CreateMap<AreaQuestion, AreaQuestionDTO>();
            #endregion
            #region Глоссарии

            // The glossary maps from here onward copy entries to their DTOs by member name.
            CreateMap<LocationWorksCountGlossaryEntry, LocationWorksCountGlossaryEntryDTO>();
            CreateMap<LocationStaffCountGlossaryEntry, LocationStaffCountGlossaryEntryDTO>();
            CreateMap<LocationRegionGlossaryEntry, LocationRegionGlossaryEntryDTO>();
            CreateMap<LocationRegionBlockGlossaryEntry, LocationRegionBlockGlossaryEntryDTO>();
            CreateMap<LocationRegionOfBlockGlossaryEntry, LocationRegionOfBlockGlossaryEntryDTO>();
            CreateMap<CompanyWorksTypeGlossaryEntry, CompanyWorksTypeGlossaryEntryDTO>();
            CreateMap<CompanyWorksCountGlossaryEntry, CompanyWorksCountGlossaryEntryDTO>();
            CreateMap<CompanyStaffCountGlossaryEntry, CompanyStaffCountGlossaryEntryDTO>();
            CreateMap<CompanyRepresentativesCountGlossaryEntry, CompanyRepresentativesCountGlossaryEntryDTO>();
            // The company's actual-address region entry is mapped onto the location region DTO, so
            // both kinds of region are exposed through one DTO type.
            CreateMap<CompanyActualAddressRegionGlossaryEntry, LocationRegionGlossaryEntryDTO>();
            // Same-type map that copies one department glossary entry onto another instead of
            // producing a DTO.
            CreateMap<PayingOfficeDepartmentGlossaryEntry, PayingOfficeDepartmentGlossaryEntry>();
            CreateMap<PayingOfficeAchievementFactGlossaryEntry, PayingOfficeAchievementFactGlossaryEntryDTO>();
            CreateMap<PayingOfficeAchievementReqGlossaryEntry, PayingOfficeAchievementReqGlossaryEntryDTO>();
            CreateMap<PayingOfficeContragentsCountGlossaryEntry, PayingOfficeContragentsCountGlossaryEntryDTO>();
            CreateMap<PayingOfficeActualAchievementReqGlossaryEntry, PayingOfficeActualAchievementReqGlossaryEntryDTO>();
            CreateMap<ChecklistMoveGlossaryEntry, ChecklistMoveGlossaryEntryDTO>();
            #endregion
            #endregion
        }
    }
}
