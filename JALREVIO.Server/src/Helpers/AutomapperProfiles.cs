/*
 * Registers the AutoMapper maps between the shared entities and their DTOs and RTOs. There are
 * three kinds of map. Same-type maps and maps from a DTO back to an entity ignore navigation
 * properties and most link collections, so mostly scalar members are written onto the destination.
 * Maps from an entity outward flatten navigation chains into description strings, id and
 * description pairs and parallel lists, and those chains are read without loading anything, so
 * callers must load them first. The maps depend on each other: a member mapped from a related
 * entity or collection goes through the map for that type, as when Measure to MeasureDTO maps each
 * Defect through the Defect to DefectDTO map.
 */
using AutoMapper;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.FileEntries;

namespace JALREVIO.Server.Helpers
{
    /// <summary>
    /// Every registration sits in the constructor, and AutoMapper builds its maps from them.
    /// Destination members not named in a ForMember call are filled by name matching, including
    /// flattening such as Checkpoint.ChecklistId from a Checkpoint navigation.
    /// </summary>
    public class AutomapperProfiles : Profile
    {
        public AutomapperProfiles()
        {
            // No options are set here, so every member with a matching name is copied, navigation
            // properties included.
            CreateMap<Department, Department>();

            // Department, PrimaryRole and LastEmailError are not written, so mapping one Person
            // onto another leaves these three as they were on the destination. All other members
            // with matching names are overwritten.
            CreateMap<Person, Person>()
                .ForMember(dest => dest.Department, opt => opt.Ignore())
                .ForMember(dest => dest.PrimaryRole, opt => opt.Ignore())
                .ForMember(dest => dest.LastEmailError, opt => opt.Ignore());

            // Only the Department navigation is excluded; every other like-named member of the
            // source Location is copied onto the destination.
            CreateMap<Location, Location>()
                .ForMember(dest => dest.Department, opt => opt.Ignore());

            // This map relies on name matching alone, so a LocationDTO member with no like-named
            // Location member keeps its default value.
            CreateMap<Location, LocationDTO>();

            // The descriptions of the location's categories, one list per category type, joined
            // by ", ". LocationsCategories and their Category must be loaded.
            CreateMap<Location, LocationIndexDTO>()
                .ForMember(dest => dest.FacilitiesDescriptions, opt => opt.MapFrom(src => string.Join(", ", src.LocationsCategories.Where(lc => lc.Category!.Type == CategoryTypes.Facility).Select(lc => lc.Category!.Description))))
                .ForMember(dest => dest.FireProtectionDescriptions, opt => opt.MapFrom(src => string.Join(", ", src.LocationsCategories.Where(lc => lc.Category!.Type == CategoryTypes.FireProtection).Select(lc => lc.Category!.Description))))
                .ForMember(dest => dest.FunctionsDescriptions, opt => opt.MapFrom(src => string.Join(", ", src.LocationsCategories.Where(lc => lc.Category!.Type == CategoryTypes.Function).Select(lc => lc.Category!.Description))));

            // Each included-area entry is turned into an IncludedAreaDTO by hand from its Area's
            // Id and Description, so the Area of every entry must be loaded.
            CreateMap<Location, LocationSelectDTO>()
                .ForMember(dest => dest.IncludedAreas, opt => opt.MapFrom(src => src.IncludedAreas!.Select(a => new IncludedAreaDTO { Id = a.Area.Id, Description = a.Area.Description })));

            // Department, Responsible and LocationsFileEntries are not written, so those
            // navigations on the destination Location keep their values. Other members with
            // matching names come from the DTO.
            CreateMap<LocationDTO, Location>()
                .ForMember(dest => dest.Department, opt => opt.Ignore())
                .ForMember(dest => dest.Responsible, opt => opt.Ignore())
                .ForMember(dest => dest.LocationsFileEntries, opt => opt.Ignore());

            // Included areas are projected the same way as in the location select map: one
            // IncludedAreaDTO per entry, taken from its loaded Area.
            CreateMap<Company, CompanyDTO>()
                .ForMember(dest => dest.IncludedAreas, opt => opt.MapFrom(src => src.IncludedAreas!.Select(a => new IncludedAreaDTO { Id = a.Area.Id, Description = a.Area.Description })));

            // IncludedAreas is ignored as well as the navigations, so area links present on a
            // CompanyDTO never reach the entity through this map.
            CreateMap<CompanyDTO, Company>()
                .ForMember(dest => dest.Department, opt => opt.Ignore())
                .ForMember(dest => dest.Responsible, opt => opt.Ignore())
                .ForMember(dest => dest.IncludedAreas, opt => opt.Ignore())
                .ForMember(dest => dest.CompaniesFileEntries, opt => opt.Ignore());

            // Properties become PayingOfficesProperties through the PayingOfficePropertyDTO map
            // below, giving one join row per DTO property. SelectedProperties, IncludedAreas and
            // the navigations are not written.
            CreateMap<PayingOfficeDTO, PayingOffice>()
                .ForMember(dest => dest.PayingOfficesProperties, opt => opt.MapFrom(src => src.Properties))
                .ForMember(dest => dest.SelectedProperties, opt => opt.Ignore())
                .ForMember(dest => dest.IncludedAreas, opt => opt.Ignore())
                .ForMember(dest => dest.Department, opt => opt.Ignore())
                .ForMember(dest => dest.Location, opt => opt.Ignore())
                .ForMember(dest => dest.Responsible, opt => opt.Ignore());

            // The DTO's Id is the property's id. For example, a DTO with Id 7, PayingOfficeId 3,
            // Remark "x" and Selected true gives a row with PropertyId 7, PayingOfficeId 3, Remark
            // "x" and Selected true. The reverse map from PayingOfficesProperties turns PropertyId
            // back into Id.
            CreateMap<PayingOfficePropertyDTO, PayingOfficesProperties>()
                .ForMember(dest => dest.PayingOfficeId, opt => opt.MapFrom(src => src.PayingOfficeId))
                .ForMember(dest => dest.PropertyId, opt => opt.MapFrom(src => src.Id))
                .ForMember(dest => dest.Remark, opt => opt.MapFrom(src => src.Remark))
                .ForMember(dest => dest.Selected, opt => opt.MapFrom(src => src.Selected));

            // The DTO works out its IncludedAreas from Properties itself.
            CreateMap<PayingOffice, PayingOfficeDTO>()
                .ForMember(dest => dest.Properties, opt => opt.MapFrom(src => src.PayingOfficesProperties))
                .ForMember(dest => dest.IncludedAreas, opt => opt.Ignore());

            // SelectedPropertyDescriptions holds one Property description per
            // PayingOfficesProperties row, in collection order, with no filter on Selected.
            // IncludedAreas becomes id and description pairs, so each included area's Area must be
            // loaded.
            CreateMap<PayingOffice, PayingOfficeListDTO>()
                .ForMember(dest => dest.SelectedPropertyDescriptions, opt => opt.MapFrom(src => src.PayingOfficesProperties!.Select(pop => pop.Property.Description)))
                .ForMember(dest => dest.IncludedAreas, opt => opt.MapFrom(src => src.IncludedAreas!.Select(ia => new KeyValuePair<int, string>(ia.Area.Id, ia.Area.Description!))));

            // The property descriptions are built as in the list map. Every other export member is
            // matched by name.
            CreateMap<PayingOffice, PayingOfficeExportDTO>()
                .ForMember(dest => dest.SelectedPropertyDescriptions, opt => opt.MapFrom(src => src.PayingOfficesProperties!.Select(pop => pop.Property.Description)));

            // Included areas are built by hand into IncludedAreaDTO values, as in the location and
            // company maps.
            CreateMap<PayingOffice, PayingOfficeSelectDTO>()
                .ForMember(dest => dest.IncludedAreas, opt => opt.MapFrom(src => src.IncludedAreas!.Select(a => new IncludedAreaDTO { Id = a.Area.Id, Description = a.Area.Description })));

            // A catalog property belongs to no paying office, so PayingOfficeId is set to null.
            // AreaQuestions is null when the property has no Area. Otherwise it holds one
            // AreaQuestionDTO per AreasQuestions entry, which needs each entry's Question loaded
            // for No and Description.
            CreateMap<PayingOfficeProperty, PayingOfficePropertyDTO>()
                .ForMember(dest => dest.PayingOfficeId, opt => opt.MapFrom(src => (int?)null))
                .ForMember(dest => dest.ParentList, opt => opt.Ignore())
                .ForMember(dest => dest.Area, opt => opt.MapFrom(src => src.Area))
                .ForMember(dest => dest.AreaQuestions, opt => opt.MapFrom(src => src.Area == null ? null : src.Area.AreasQuestions.Select(aq => new AreaQuestionDTO { AreaId = aq.AreaId, QuestionId = aq.QuestionId, No = aq.Question.No, Description = aq.Question.Description })));

            // This map flattens the property definition reached through the join row onto the DTO,
            // with Id taken from PropertyId. The result has the same shape as a catalog property
            // DTO but also carries the row's PayingOfficeId, Remark and Selected. Property must be
            // loaded, and so must its Area, AreasQuestions and Question when an Area is set.
            CreateMap<PayingOfficesProperties, PayingOfficePropertyDTO>()
                .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.PropertyId))
                .ForMember(dest => dest.No, opt => opt.MapFrom(src => src.Property.No))
                .ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.Property.Type))
                .ForMember(dest => dest.Tab, opt => opt.MapFrom(src => src.Property.Tab))
                .ForMember(dest => dest.Sort, opt => opt.MapFrom(src => src.Property.Sort))
                .ForMember(dest => dest.Indent, opt => opt.MapFrom(src => src.Property.Indent))
                .ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.Property.Description))
                .ForMember(dest => dest.ChoiceGroup, opt => opt.MapFrom(src => src.Property.ChoiceGroup))
                .ForMember(dest => dest.Parents, opt => opt.MapFrom(src => src.Property.Parents))
                .ForMember(dest => dest.AreaId, opt => opt.MapFrom(src => src.Property.AreaId))
                .ForMember(dest => dest.Area, opt => opt.MapFrom(src => src.Property.Area))
                .ForMember(dest => dest.AreaQuestions, opt => opt.MapFrom(src => src.Property.Area == null ? null : src.Property.Area.AreasQuestions.Select(aq => new AreaQuestionDTO { AreaId = aq.AreaId, QuestionId = aq.QuestionId, No = aq.Question.No, Description = aq.Question.Description })))
                .ForMember(dest => dest.RemarkType, opt => opt.MapFrom(src => src.Property.RemarkType))
                .ForMember(dest => dest.RemarkHint, opt => opt.MapFrom(src => src.Property.RemarkHint))
                .ForMember(dest => dest.Glossary, opt => opt.MapFrom(src => src.Property.Glossary))
                .ForMember(dest => dest.PayingOfficeId, opt => opt.MapFrom(src => src.PayingOfficeId))
                .ForMember(dest => dest.ParentList, opt => opt.Ignore())
                .ForMember(dest => dest.Remark, opt => opt.MapFrom(src => src.Remark))
                .ForMember(dest => dest.Selected, opt => opt.MapFrom(src => src.Selected));

            // Areas goes through the ChecklistsAreas map. Location and PayingOffice go through
            // their select maps, so their included areas come along and need their Area entries
            // loaded.
            CreateMap<Checklist, ChecklistDTO>()
                .ForMember(dest => dest.Areas, opt => opt.MapFrom(src => src.ChecklistsAreas))
                .ForMember(dest => dest.LocationSelectDTO, opt => opt.MapFrom(src => src.Location))
                .ForMember(dest => dest.PayingOfficeSelectDTO, opt => opt.MapFrom(src => src.PayingOffice));

            // ScopeDescription is produced by passing the nullable Scope to
            // ScopeDescriptionConverter, as are the other ScopeDescription members in this
            // profile.
            CreateMap<Checklist, ChecklistListDTO>()
                .ForMember(dest => dest.ScopeDescription, opt => opt.ConvertUsing<ScopeDescriptionConverter, int?>(src => src.Scope))
                .ForMember(dest => dest.Areas, opt => opt.MapFrom(src => src.ChecklistsAreas));

            // This gives one Area description per ChecklistsAreas entry and one Person description
            // per ChecklistsMembers entry. Both collections and their Area and Person navigations
            // are read without checks.
            CreateMap<Checklist, ChecklistExportDTO>()
                .ForMember(dest => dest.AreasDescriptions, opt => opt.MapFrom(src => src.ChecklistsAreas!.Select(ca => ca.Area.Description)))
                .ForMember(dest => dest.ChecklistsMembersDescriptions, opt => opt.MapFrom(src => src.ChecklistsMembers!.Select(cm => cm.Person.Description)));

            // Both directions between ChecklistsAreas and ChecklistAreasDTO use name matching
            // only.
            CreateMap<ChecklistsAreas, ChecklistAreasDTO>();
            CreateMap<ChecklistAreasDTO, ChecklistsAreas>();

            // The navigations are left unwritten, but ChecklistsAreas is written from the DTO's
            // Areas through the ChecklistAreasDTO map, so the area links do flow back into the
            // entity.
            CreateMap<ChecklistDTO, Checklist>()
                .ForMember(dest => dest.Department, opt => opt.Ignore())
                .ForMember(dest => dest.Location, opt => opt.Ignore())
                .ForMember(dest => dest.Responsible, opt => opt.Ignore())
                .ForMember(dest => dest.PayingOffice, opt => opt.Ignore())
                .ForMember(dest => dest.ChecklistsAreas, opt => opt.MapFrom(src => src.Areas));

            // DefectDescription is the checkpoint's Notes when IsFreeEvaluation or
            // IsAdditionalDefect is set, and its Description otherwise. For example, a
            // free-evaluation checkpoint with Notes "Exit blocked" gives "Exit blocked". The
            // subdivision and measure responsible fall back to "" when missing, but ChecklistNo
            // reads Checkpoint.Checklist without a check.
            CreateMap<Defect, DefectDTO>()
                .ForMember(dest => dest.DefectDescription, opt => opt.MapFrom(src => src.Checkpoint.IsFreeEvaluation || src.Checkpoint.IsAdditionalDefect ? src.Checkpoint.Notes : src.Checkpoint.Description))
                .ForMember(dest => dest.ChecklistId, opt => opt.MapFrom(src => src.Checkpoint.ChecklistId))
                .ForMember(dest => dest.ChecklistNo, opt => opt.MapFrom(src => src.Checkpoint.Checklist.No))
                .ForMember(dest => dest.SubdivisionDescription, opt => opt.MapFrom(src => src.Checkpoint.Checklist == null || src.Checkpoint.Checklist.Subdivision == null ? "" : src.Checkpoint.Checklist.Subdivision.Description))
                .ForMember(dest => dest.MeasureResponsibleDescription, opt => opt.MapFrom(src => src.Measure == null || src.Measure.Responsible == null ? "" : src.Measure.Responsible.Description));

            // Checkpoint.Checklist is read unchecked here, and only the subdivision and the
            // measure's responsible fall back to "". Any other export members come from name
            // matching.
            CreateMap<Defect, DefectExportDTO>()
                .ForMember(dest => dest.ChecklistNo, opt => opt.MapFrom(src => src.Checkpoint.Checklist.No))
                .ForMember(dest => dest.ChecklistSubdivisionDescription, opt => opt.MapFrom(src => src.Checkpoint.Checklist.Subdivision != null ? src.Checkpoint.Checklist.Subdivision.Description : ""))
                .ForMember(dest => dest.MeasureResponsibleDescription, opt => opt.MapFrom(src => src.Measure != null && src.Measure.Responsible != null ? src.Measure.Responsible.Description : ""));

            // DefectDTOs go through the Defect to DefectDTO map. When a link is missing, the two
            // effectiveness links give "" for their text members and null for the finished date.
            // State.ToString() yields the enum member's name. SearchMeasurement is never set by
            // this map.
            CreateMap<Measure, MeasureDTO>()
                .ForMember(dest => dest.DefectDTOs, opt => opt.MapFrom(src => src.Defects))
                .ForMember(dest => dest.SearchMeasurement, opt => opt.Ignore())
                .ForMember(dest => dest.CreatingEffectivenessNo, opt => opt.MapFrom(src => src.CreatingEffectiveness == null ? "" : src.CreatingEffectiveness.No))
                .ForMember(dest => dest.CreatingEffectivenessReason, opt => opt.MapFrom(src => src.CreatingEffectiveness == null ? "" : src.CreatingEffectiveness.Remark))
                .ForMember(dest => dest.CreatingEffectivenessResponsibleDescription, opt => opt.MapFrom(src => src.CreatingEffectiveness == null || src.CreatingEffectiveness.Responsible == null ? "" : src.CreatingEffectiveness.Responsible.Description))
                .ForMember(dest => dest.EffectivenessNo, opt => opt.MapFrom(src => src.Effectiveness == null ? "" : src.Effectiveness.No))
                .ForMember(dest => dest.EffectivenessStateDescription, opt => opt.MapFrom(src => src.Effectiveness == null ? "" : src.Effectiveness.State.ToString()))
                .ForMember(dest => dest.EffectivenessFinishedDate, opt => opt.MapFrom(src => src.Effectiveness == null ? null : src.Effectiveness.FinishedDate));

            // The three defect lists are built from the same Defects collection in the same order,
            // so index i of each list describes the same defect.
            CreateMap<Measure, MeasureExportDTO>()
                .ForMember(dest => dest.DefectDescriptions, opt => opt.MapFrom(src => src.Defects!.Select(d => (d.Checkpoint.IsFreeEvaluation || d.Checkpoint.IsAdditionalDefect ? d.Checkpoint.Notes : d.Checkpoint.Description))))
                .ForMember(dest => dest.TesteeDescriptions, opt => opt.MapFrom(src => src.Defects!.Select(d => d.TesteeDescription)))
                .ForMember(dest => dest.TesteeAddresses, opt => opt.MapFrom(src => src.Defects!.Select(d => d.TesteeAddress)))
                .ForMember(dest => dest.CreatingEffectivenessReason, opt => opt.MapFrom(src => src.CreatingEffectiveness == null ? "" : src.CreatingEffectiveness.Remark))
                .ForMember(dest => dest.CreatingEffectivenessResponsibleDescription, opt => opt.MapFrom(src => src.CreatingEffectiveness == null || src.CreatingEffectiveness.Responsible == null ? "" : src.CreatingEffectiveness.Responsible.Description));
                
            // EffectivenessResultDescription is the review state's ToString(), as in the
            // MeasureDTO map.
            CreateMap<Measure, MeasureRTO>()
                .ForMember(dest => dest.ScopeDescription, opt => opt.ConvertUsing<ScopeDescriptionConverter, int?>(src => src.Scope))
                .ForMember(dest => dest.DefectDTOs, opt => opt.MapFrom(src => src.Defects))
                .ForMember(dest => dest.EffectivenessNo, opt => opt.MapFrom(src => src.Effectiveness == null ? "" : src.Effectiveness.No))
                .ForMember(dest => dest.EffectivenessReason, opt => opt.MapFrom(src => src.Effectiveness == null ? "" : src.Effectiveness.Remark))
                .ForMember(dest => dest.EffectivenessResponsibleDescription, opt => opt.MapFrom(src => src.Effectiveness == null || src.Effectiveness.Responsible == null ? "" : src.Effectiveness.Responsible.Description))
                .ForMember(dest => dest.EffectivenessResultDescription, opt => opt.MapFrom(src => src.Effectiveness == null ? "" : src.Effectiveness.State.ToString()))
                .ForMember(dest => dest.EffectivenessFinishedDate, opt => opt.MapFrom(src => src.Effectiveness == null ? null : src.Effectiveness.FinishedDate))
                .ForMember(dest => dest.CreatingEffectivenessNo, opt => opt.MapFrom(src => src.CreatingEffectiveness == null ? "" : src.CreatingEffectiveness.No))
                .ForMember(dest => dest.CreatingEffectivenessReason, opt => opt.MapFrom(src => src.CreatingEffectiveness == null ? "" : src.CreatingEffectiveness.Remark))
                .ForMember(dest => dest.CreatingEffectivenessResponsibleDescription, opt => opt.MapFrom(src => src.CreatingEffectiveness == null || src.CreatingEffectiveness.Responsible == null ? "" : src.CreatingEffectiveness.Responsible.Description));

            // All four SendEmail flags start out true whatever the source holds. Defects is mapped
            // twice: once into DefectDTOs through the DefectDTO map, and once into Testees through
            // the Defect to TesteeDTO map. Attachments come from MeasuresFileEntries through the
            // AttachmentDTO map.
            CreateMap<Measure, MeasureEmailDTO>()
                .ForMember(dest => dest.SendEmailEditor, opt => opt.MapFrom(src => true))
                .ForMember(dest => dest.SendEmailResponsible, opt => opt.MapFrom(src => true))
                .ForMember(dest => dest.SendEmailExecutor, opt => opt.MapFrom(src => true))
                .ForMember(dest => dest.SendEmailCopyTo, opt => opt.MapFrom(src => true))
                .ForMember(dest => dest.StateDescription, opt => opt.MapFrom(src => src.State))
                .ForMember(dest => dest.RiskDescription, opt => opt.MapFrom(src => src.Risk))
                .ForMember(dest => dest.ScopeDescription, opt => opt.ConvertUsing<ScopeDescriptionConverter, int?>(src => src.Scope))
                .ForMember(dest => dest.DefectDTOs, opt => opt.MapFrom(src => src.Defects))
                .ForMember(dest => dest.Testees, opt => opt.MapFrom(src => src.Defects))
                .ForMember(dest => dest.Attachments, opt => opt.MapFrom(src => src.MeasuresFileEntries));
            
            // E-mail attachments of a measure; FileEntry must be loaded. Idx stays 0.
            CreateMap<MeasuresFileEntries, AttachmentDTO>()
                .ForMember(dest => dest.Id, opt => opt.MapFrom(src => src.FileEntryId))
                .ForMember(dest => dest.ParentId, opt => opt.MapFrom(src => src.MeasureId))
                .ForMember(dest => dest.Sort, opt => opt.MapFrom(src => src.FileEntry.Sort))
                .ForMember(dest => dest.StorageLocation, opt => opt.MapFrom(src => src.FileEntry.StorageLocation))
                .ForMember(dest => dest.Variant1StorageLocation, opt => opt.MapFrom(src => src.FileEntry.Variant1StorageLocation))
                .ForMember(dest => dest.Variant2StorageLocation, opt => opt.MapFrom(src => src.FileEntry.Variant2StorageLocation))
                .ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.FileEntry.Description))
                .ForMember(dest => dest.FileType, opt => opt.MapFrom(src => src.FileEntry.FileType));

            // Defects, EffectivenessId and MeasuresFileEntries are not written, so mapping a
            // MeasureDTO onto a Measure cannot change its defects, its effectiveness link or its
            // files.
            CreateMap<MeasureDTO, Measure>()
                .ForMember(dest => dest.Defects, opt => opt.Ignore())
                .ForMember(dest => dest.EffectivenessId, opt => opt.Ignore())
                .ForMember(dest => dest.MeasuresFileEntries, opt => opt.Ignore());

            // Each measure goes through the MeasureDTO map, which in turn maps its defects, so
            // loading requirements of that map apply here too.
            CreateMap<Effectiveness, EffectivenessDTO>()
                .ForMember(dest => dest.MeasureDTOs, opt => opt.MapFrom(src => src.Measures));

            // Measures, EffectivenessFileEntries and ResultingMeasure are not written, so these
            // links keep their destination values. Only members matched by name come from the DTO.
            CreateMap<EffectivenessDTO, Effectiveness>()
                .ForMember(dest => dest.Measures, opt => opt.Ignore())
                .ForMember(dest => dest.EffectivenessFileEntries, opt => opt.Ignore())
                .ForMember(dest => dest.ResultingMeasure, opt => opt.Ignore());

            // Each measurement is prefixed with the subdivision of the checklist behind the
            // measure's first defect, for example "Subdivision A: Measurement". Only the first
            // defect counts, so measures whose defects come from different checklists show one
            // subdivision. With no defects, no checklist or no subdivision, the bare measurement
            // is used. The defect descriptions follow the same rule as the other defect mappings
            // (the checkpoint's IsFreeEvaluation and IsAdditionalDefect flags). CompoundRisk is the highest risk across the measures, cast to
            // nullable so that an empty Measures list gives null instead of throwing. Measures,
            // each measure's Defects and ResultingMeasure are read without null checks, so they
            // must be loaded before mapping.
            CreateMap<Effectiveness, EffectivenessExportDTO>()
                .ForMember(dest => dest.MeasurementDescriptions, opt => opt.MapFrom(src => src.Measures!.Select(m => (m.Defects!=null && m.Defects!.Count > 0 && m.Defects![0].Checkpoint.Checklist!=null && m.Defects![0].Checkpoint.Checklist!.Subdivision != null ? m.Defects![0].Checkpoint.Checklist!.Subdivision!.Description + ": " : "")+ m.Measurement)))
                .ForMember(dest => dest.DefectDescriptions, opt => opt.MapFrom(src => src.Measures!.SelectMany(m => m.Defects!, (m, d) => new {Measure = m, Defect = d}).Select(x => x.Defect.Checkpoint.IsFreeEvaluation || x.Defect.Checkpoint.IsAdditionalDefect ? x.Defect.Checkpoint.Notes : x.Defect.Checkpoint.Description)))
                .ForMember(dest => dest.CompoundRisk, opt => opt.MapFrom(src => src.Measures!.Max(m => (MeasureRiskType?)m.Risk)))
                .ForMember(dest => dest.ResultingMeasurement, opt => opt.MapFrom(src => src.ResultingMeasure.Measurement));
                
            // Members go through the ChecklistsMembers to ChecklistMemberRTO map, and Checkpoints
            // through the Checkpoint to CheckpointRTO map, one RTO per entry.
            CreateMap<Checklist, ChecklistRTO>()
                .ForMember(dest => dest.ScopeDescription, opt => opt.ConvertUsing<ScopeDescriptionConverter, int?>(src => src.Scope))
                .ForMember(dest => dest.Members, opt => opt.MapFrom(src => src.ChecklistsMembers))
                .ForMember(dest => dest.Checkpoints, opt => opt.MapFrom(src => src.Checkpoints));

            // A null Response becomes ResponseTypeRTO.NA. Other values are cast by number, so the
            // RTO enum must keep the same numeric values as the entity's response type.
            // Each member becomes the person's description and the role's description; a member
            // without a role gets an empty string.
            CreateMap<ChecklistsMembers, ChecklistMemberRTO>()
                .ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.Person.Description))
                .ForMember(dest => dest.MemberRoleDescription, opt => opt.MapFrom(src => src.MemberRole != null ? src.MemberRole.Description : ""));

            // This map is applied to each entry of ChecklistRTO.Checkpoints. Apart from Response,
            // members are matched by name.
            CreateMap<Checkpoint, CheckpointRTO>()
                .ForMember(dest => dest.Response, opt => opt.MapFrom(src => src.Response.HasValue ? (ResponseTypeRTO)src.Response : ResponseTypeRTO.NA));

            // No custom members are set, so PayingOfficeRTO is filled by name matching alone.
            CreateMap<PayingOffice, PayingOfficeRTO>();

            // PayingOfficeRTO is left unset, so a property RTO carries no reference back to an
            // office.
            CreateMap<PayingOfficesProperties, PayingOfficePropertyRTO>()
                .ForMember(dest => dest.PayingOfficeRTO, opt => opt.Ignore());

            // Defects stays unset by this map. The Defect to DefectRTO map below can produce its
            // entries.
            CreateMap<Checklist, ChecklistDefectsRTO>()
                .ForMember(dest => dest.Defects, opt => opt.Ignore());

            // DefectRTO is filled by name matching only.
            CreateMap<Defect, DefectRTO>();

            // Id and Description are matched by name, so this gives the same values that several
            // maps above build by hand for IncludedAreaDTO.
            CreateMap<Area, IncludedAreaDTO>();

            // TesteeId takes PayingOfficeId when it has a value and LocationId otherwise. For
            // example, PayingOfficeId null and LocationId 12 give 12, while PayingOfficeId 5 gives
            // 5 whatever LocationId is. Description and Address come from the defect's stored
            // testee fields.
            CreateMap<Defect, TesteeDTO>()
                .ForMember(dest => dest.TesteeId, opt => opt.MapFrom(src => src.PayingOfficeId ?? src.LocationId))
                .ForMember(dest => dest.ScopeDescription, opt => opt.ConvertUsing<ScopeDescriptionConverter, int?>(src => src.Scope))
                .ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.TesteeDescription))
                .ForMember(dest => dest.Address, opt => opt.MapFrom(src => src.TesteeAddress));

            // pro planbarkeit wenn nachträglich Besichtigungsberichte erstellt werden
            CreateMap<DefectDTO, TesteeDTO>()
                .ForMember(dest => dest.TesteeId, opt => opt.MapFrom(src => -1))
                .ForMember(dest => dest.ScopeDescription, opt => opt.ConvertUsing<ScopeDescriptionConverter, int?>(src => src.Scope))
                .ForMember(dest => dest.Description, opt => opt.MapFrom(src => src.TesteeDescription))
                .ForMember(dest => dest.Address, opt => opt.MapFrom(src => src.TesteeAddress));
        }
    }
}
