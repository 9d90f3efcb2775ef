/*
 * Registers the AutoMapper maps between the inspection-related entities and their DTO shapes, all
 * from one constructor that AutoMapper runs when it loads the profile. Most maps rely purely on
 * AutoMapper's name-matching conventions, so renaming a property on one side leaves it unmapped
 * unless configuration validation is run. A handful of maps shape members by hand: they flatten
 * join rows, pull dates from a related Effectiveness, turn enums into descriptions and build
 * display strings for exports. DTO-to-entity maps mostly copy by convention, apart from one that
 * ignores a navigation property.
 */
using AutoMapper;

using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.Helpers;

namespace JALREVIO.Server.Helpers;

public partial class AutomapperProfiles : Profile
{
    public AutomapperProfiles()
    {
        CreateMap<Member, MemberDTO>();
        CreateMap<Member, MemberRTO>();
        CreateMap<Member, MemberEditDTO>();
        CreateMap<MemberDTO, Member>();
        CreateMap<Member, MemberToValidateDTO>();
        CreateMap<Member, MemberImportDTO>();

        CreateMap<Company, CompanyDTO>();
        CreateMap<Company, CompanyRTO>();
        CreateMap<Company, CompanySelectDTO>();
        CreateMap<Company, CompanyImportDTO>();
        CreateMap<CompanyDTO, Company>();

        CreateMap<Weighting, WeightingDTO>();
        CreateMap<Weighting, WeightingRTO>();
        CreateMap<WeightingDTO, Weighting>();

        CreateMap<Motivation, MotivationDTO>();
        CreateMap<Motivation, MotivationRTO>();
        CreateMap<Motivation, MotivationEditDTO>();
        CreateMap<Motivation, MotivationImportDTO>();
        CreateMap<MotivationDTO, Motivation>();

        CreateMap<MemberRole, MemberRoleDTO>();
        CreateMap<MemberRole, MemberRoleRTO>();
        CreateMap<MemberRole, MemberRoleEditDTO>();
        CreateMap<MemberRoleDTO, MemberRole>();
        CreateMap<MemberRole, MemberRoleImportDTO>();

        CreateMap<CheckpointCategory, CheckpointCategoryDTO>();
        CreateMap<CheckpointCategory, CheckpointCategoryRTO>();
        CreateMap<CheckpointCategory, CheckpointCategoryExportDTO>();
        CreateMap<CheckpointCategory, CheckpointCategoryImportDTO>();
        CreateMap<CheckpointCategoryDTO, CheckpointCategory>();

        CreateMap<ModuleFactor, ModuleFactorDTO>();
        CreateMap<ModuleFactor, ModuleFactorRTO>();
        CreateMap<ModuleFactor, ModuleFactorExportDTO>();
        CreateMap<ModuleFactorDTO, ModuleFactor>();

        CreateMap<Checkpoint, CheckpointDTO>();
        CreateMap<Checkpoint, CheckpointRTO>();
        CreateMap<Checkpoint, CheckpointExportDTO>();
        CreateMap<Checkpoint, CheckpointImportDTO>();
        // ModuleFactor is ignored so mapping a CheckpointDTO onto a Checkpoint leaves the
        // destination's ModuleFactor navigation untouched instead of overwriting it from the DTO.
        CreateMap<CheckpointDTO, Checkpoint>()
            .ForMember(x => x.ModuleFactor, opt => opt.Ignore());

        CreateMap<Checklist, ChecklistDTO>();
        // Members is built from the ChecklistsMembers join rows, one entry per row, with the
        // person's description and the role's description; a row without a MemberRole gets an
        // empty string rather than null.
        CreateMap<Checklist, ChecklistRTO>()
            .ForMember(z => z.Members, opt => opt.MapFrom(src => src.ChecklistsMembers.Select(member => new ChecklistMemberRTO
            {
                Description = member.Person.Description,
                MemberRoleDescription = member.MemberRole != null ? member.MemberRole!.Description : ""
            })));
        CreateMap<Checklist, ChecklistExportDTO>();
        CreateMap<ChecklistDTO, Checklist>();

        CreateMap<Area, AreaDTO>();
        CreateMap<Area, AreaRTO>();
        CreateMap<Area, AreaEditDTO>();
        CreateMap<Area, AreaExportDTO>();
        CreateMap<AreaDTO, Area>();

        CreateMap<EStateOfEquipment, EStateOfEquipmentDTO>();
        CreateMap<EStateOfEquipment, EStateOfEquipmentRTO>();
        CreateMap<EStateOfEquipmentDTO, EStateOfEquipment>();

        CreateMap<FurtherPerson, FurtherPersonDTO>();
        CreateMap<FurtherPerson, FurtherPersonRTO>();
        CreateMap<FurtherPersonDTO, FurtherPerson>();

        CreateMap<Defect, DefectDTO>();
        CreateMap<Defect, DefectRTO>();
        CreateMap<Defect, DefectRAGDTO>();
        CreateMap<Defect, DefectExportDTO>();
        CreateMap<DefectDTO, Defect>();
        CreateMap<DefectToValidateDTO, DefectDTO>();

        CreateMap<MissingSafetyEquipment, MissingSafetyEquipmentDTO>();
        CreateMap<MissingSafetyEquipment, MissingSafetyEquipmentRTO>();
        CreateMap<MissingSafetyEquipmentDTO, MissingSafetyEquipment>();

        CreateMap<InspectorCode, InspectorCodeDTO>();
        CreateMap<InspectorCode, InspectorCodeRTO>();
        CreateMap<InspectorCodeDTO, InspectorCode>();

        // ReverseMap also registers InspectionDTO to Inspection with the same convention-based
        // member matching.
        CreateMap<Inspection, InspectionDTO>()
            .ReverseMap();
        // ScopeDescription comes from the inspection's own ToString(), and ScopeState is produced
        // from State through EnumDescriptionConverter<InspectionState> rather than by copying the
        // enum value.
        CreateMap<Inspection, InspectionRTO>()
            .ForMember(z => z.ScopeDescription, opt => opt.MapFrom(src => src.ToString()))
            .ForMember(z => z.ScopeState, opt => opt.ConvertUsing(new EnumDescriptionConverter<InspectionState>(), src => src.State));
        CreateMap<Inspection, InspectionSelectDTO>();

        CreateMap<Effectiveness, EffectivenessDTO>();
        CreateMap<EffectivenessDTO, Effectiveness>();

        // FinishedDate is lifted from the related Effectiveness and is null when there is none;
        // Checkable and Checked are ignored, so the mapping leaves them at their default values.
        CreateMap<Measure, MeasureDTO>()
            .ForMember(z => z.FinishedDate, opt => opt.MapFrom(src => src.Effectiveness == null ? null : src.Effectiveness.FinishedDate))
            .ForMember(z => z.Checkable, opt => opt.Ignore())
            .ForMember(z => z.Checked, opt => opt.Ignore());
        CreateMap<Measure, MeasureRTO>()
            .ForMember(z => z.FinishedDate, opt => opt.MapFrom(src => src.Effectiveness == null ? null : src.Effectiveness.FinishedDate));
        CreateMap<Measure, MeasureRAGDTO>()
            .ForMember(z => z.FinishedDate, opt => opt.MapFrom(src => src.Effectiveness == null ? null : src.Effectiveness.FinishedDate));
        // State and Risk are cast to MeasureState and MeasureRiskType before GetDescription, so
        // the mail DTO carries descriptions instead of raw values. Each MeasuresFileEntries row
        // becomes an attachment whose Id is the file entry id and whose ParentId is the measure
        // id. Testees are deduplicated on description plus address joined by an underscore: two
        // defects with description "Hall A" and address "Main St 1" yield one testee, and
        // DistinctBy keeps the first of them.
        CreateMap<Measure, MeasureEmailDTO>()
            .ForMember(z => z.StateDescription, opt => opt.MapFrom(src => EnumDescriptionExtension.GetDescription((MeasureState)src.State)))
            .ForMember(z => z.RiskDescription, opt => opt.MapFrom(src => EnumDescriptionExtension.GetDescription((MeasureRiskType)src.Risk)))
            .ForMember(z => z.Attachments, opt => opt.MapFrom(src => src.MeasuresFileEntries.Select(mfe => new Shared.FileEntries.AttachmentDTO
            {
                Id = mfe.FileEntryId,
                ParentId = mfe.MeasureId,
                Sort = mfe.FileEntry.Sort,
                StorageLocation = mfe.FileEntry.StorageLocation!,
                Variant1StorageLocation = mfe.FileEntry.Variant1StorageLocation!,
                Variant2StorageLocation = mfe.FileEntry.Variant2StorageLocation!,
                Description = mfe.FileEntry.Description,
                FileType = mfe.FileEntry.FileType!
            })))
            .ForMember(z => z.Testees, opt => opt.MapFrom(src => src.Defects.DistinctBy(x => $"{x.TesteeDescription}_{x.TesteeAddress}")));
        // Each defect becomes one line such as "(3) Fire exit Feststellung aus GBU: blocked" for
        // No 3, description "Fire exit" and notes "blocked". Testees and Addresses are
        // deduplicated independently, so their positions do not line up pair by pair.
        // Effectiveness becomes Checkable.CHECKED only when an Effectiveness exists and Checked is
        // true, and becomes an empty string in every other case.
        CreateMap<Measure, MeasureExportDTO>()
            .ForMember(z => z.Defects, opt => opt.MapFrom(src => src.Defects.Select(x => $"({x.No}) {x.Checkpoint!.Description} Feststellung aus GBU: {x.Checkpoint.Notes}")))
            .ForMember(z => z.Testees, opt => opt.MapFrom(src => src.Defects.Select(x => $"{x.TesteeDescription}").Distinct()))
            .ForMember(z => z.Addresses, opt => opt.MapFrom(src => src.Defects.Select(x => $"{x.TesteeAddress}").Distinct()))
            .ForMember(z => z.Effectiveness, opt => opt.MapFrom(src => src.Effectiveness != null && src.Effectiveness.Checked == true ? Checkable.CHECKED : ""));

        // Measures are listed as "(No) Measurement". Testees flattens the defect lines of all
        // measures in order, without removing duplicates. Risk casts to a nullable type so that
        // Max over an empty Measures collection yields null instead of throwing.
        CreateMap<Effectiveness, EffectivenessExportDTO>()
            .ForMember(z => z.Measures, opt => opt.MapFrom(src => src.Measures.Select(x => $"({x.No}) {x.Measurement}")))
            .ForMember(z => z.Testees, opt => opt.MapFrom(src => src.Measures.SelectMany(x => x.Defects.Select(x => $"({x.No}) {x.Checkpoint!.Description} Feststellung aus GBU: {x.Checkpoint.Notes}"))))
            .ForMember(z => z.Risk, opt => opt.MapFrom(src => src.Measures.Max(x => (MeasureRiskType?)x.Risk)));
    }
}
