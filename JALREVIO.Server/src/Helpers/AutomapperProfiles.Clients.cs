/*
 * Registers AutoMapper maps that turn checklist, client, company, location, paying office,
 * property and measure entities into DTOs for listing, selecting and exporting. Related entities
 * are flattened into display fields, such as a nickname or a location name, and each of these is
 * null-guarded when the related entity can be missing. Join rows are projected into
 * IncludedAreaDTO lists. A few maps filter or sort rows before projecting them.
 */
using AutoMapper;
using JALREVIO.Shared;
using JALREVIO.Shared.DTOs;
using JALREVIO.Shared.Entities;
using JALREVIO.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JALREVIO.Server.Helpers
{
    public partial class AutomapperProfiles : Profile
    {
        /// <summary>
        /// Each CreateMap call registers one source-to-destination pair. Destination members that
        /// are not overridden by ForMember are filled by AutoMapper's usual matching of names and
        /// flattened paths.
        /// </summary>
        public AutomapperProfiles()
        {
            // Members without a Person are removed from IncludedMeasures before their element
            // mapping runs.
            CreateMap<Checklist, ChecklistDTO>()
                .ForMember(dest => dest.ClientName, opt => opt.MapFrom(src => src.Client == null ? null : src.Client.Nickname))
                .ForMember(dest => dest.CompanyName, opt => opt.MapFrom(src => src.Company == null ? null : src.Company.Nickname))
                .ForMember(dest => dest.LocationName, opt => opt.MapFrom(src => src.Location == null ? null : src.Location.Name))
                .ForMember(dest => dest.LocationNo, opt => opt.MapFrom(src => src.Location == null ? null : src.Location.No))
                .ForMember(dest => dest.IncludedAreas, opt => opt.MapFrom(src =>
                    src.ChecklistsAreas.Select(x => new IncludedAreaDTO { Id = x.AreaId, No = x.Area.No, Sort = x.Area.Sort, Description = x.AreaDescription, IsSubArea = x.Area.IsSubArea, SubAreaNo = x.Area.SubAreaNo })))
                .ForMember(dest => dest.IncludedMeasures, opt => opt.MapFrom(src => src.ChecklistsMembers.Where(x => x.Person != null)));

            // Each effect date is formatted as a two-digit day and month and a four-digit year,
            // separated by ". ". A missing date stays null.
            CreateMap<Checklist, ChecklistExportDTO>()
                .ForMember(dest => dest.AreaNo, opt => opt.MapFrom(src => src.Location.Name))
                .ForMember(dest => dest.EffectDateFrom, opt => opt.MapFrom(src => src.EffectDateFrom == null ? null : src.EffectDateFrom.Value.ToString("dd. MM. yyyy")))
                .ForMember(dest => dest.EffectDateTo, opt => opt.MapFrom(src => src.EffectDateTo == null ? null : src.EffectDateTo.Value.ToString("dd. MM. yyyy")))
                .ForMember(dest => dest.AreaNames, opt => opt.MapFrom(src => src.ChecklistsAreas.Select(x => x.Area.Description)))
                .ForMember(dest => dest.Members, opt => opt.MapFrom(src =>
                    src.ChecklistsMembers.Select(x =>
                    String.Format("{0}", x.Person != null ? x.Person.Description : "N. N.") +
                        (x.MemberRole != null ? $" ({x.MemberRole.Description})" : ""))));

            // Lifts Type and MeasureType from the linked Measure. Measure is dereferenced without
            // a guard, so it must be present.
            CreateMap<ChecklistsMeasure, ChecklistMeasureCounterDTO>()
                .ForMember(dest => dest.Type, opt => opt.MapFrom(src => src.Measure.Type))
                .ForMember(dest => dest.MeasureType, opt => opt.MapFrom(src => src.Measure.MeasureType));

            // Client areas use the same IncludedAreaDTO projection as checklists, taken from the
            // client's own IncludedAreas rows.
            CreateMap<Client, ClientSelectDTO>()
                .ForMember(dest => dest.IncludedAreas, opt => opt.MapFrom(src => 
                    src.IncludedAreas.Select(x => new IncludedAreaDTO { Id = x.AreaId, No = x.Area.No, Sort = x.Area.Sort, Description = x.AreaDescription, IsSubArea = x.Area.IsSubArea, SubAreaNo = x.Area.SubAreaNo })));

            // No carries the owning client's nickname, or null when there is no client.
            // IncludedMeasures keeps only the measures with no Checklist, so measures tied to a
            // checklist are left out of the company view.
            CreateMap<Company, CompanySelectDTO>()
                .ForMember(dest => dest.No, opt => opt.MapFrom(src => src.Client == null ? null : src.Client.Nickname))
                .ForMember(dest => dest.IncludedAreas, opt => opt.MapFrom(src => 
                    src.IncludedAreas.Select(x => new IncludedAreaDTO { Id = x.AreaId, No = x.Area.No, Sort = x.Area.Sort, Description = x.AreaDescription, IsSubArea = x.Area.IsSubArea, SubAreaNo = x.Area.SubAreaNo })))
                .ForMember(dest => dest.IncludedMeasures, opt => opt.MapFrom(src => src.IncludedMeasures.Where(x => x.Checklist == null)));

            // Mirrors the Checklist to ChecklistDTO map but has no ClientName. Members are
            // filtered the same way.
            CreateMap<Checklist, ChecklistMeasureDTO>()
                .ForMember(dest => dest.CompanyName, opt => opt.MapFrom(src => src.Company == null ? null : src.Company.Nickname))
                .ForMember(dest => dest.LocationName, opt => opt.MapFrom(src => src.Location == null ? null : src.Location.Name))
                .ForMember(dest => dest.LocationNo, opt => opt.MapFrom(src => src.Location == null ? null : src.Location.No))
                .ForMember(dest => dest.IncludedAreas, opt => opt.MapFrom(src =>
                    src.ChecklistsAreas.Select(x => new IncludedAreaDTO { Id = x.AreaId, No = x.Area.No, Sort = x.Area.Sort, Description = x.AreaDescription, IsSubArea = x.Area.IsSubArea, SubAreaNo = x.Area.SubAreaNo })))
                .ForMember(dest => dest.IncludedMeasures, opt => opt.MapFrom(src => src.ChecklistsMembers.Where(x => x.Person != null)));

            // Types joins the descriptions of LocationType categories in Sort order. Categories of
            // other types are ignored, and no matching categories gives an empty string. For
            // example, categories "A" (Sort 2) and "B" (Sort 1) give "B, A".
            CreateMap<Location, LocationIndexDTO>()
                .ForMember(dest => dest.Types, opt => opt
                    .MapFrom(src => string.Join(", ",
                        src.LocationsCategories
                            .Where(x => x.Category.Type == CategoryEnums.Category.LocationType)
                            .OrderBy(x => x.Category.Sort)
                            .Select(x => x.Category.Description))));
            
            CreateMap<Location, LocationSelectDTO>()
                .ForMember(dest => dest.IncludedAreas, opt => opt.MapFrom(src =>
                    src.IncludedAreas.Select(x => new IncludedAreaDTO { Id = x.AreaId, No = x.Area.No, Sort = x.Area.Sort, Description = x.AreaDescription, IsSubArea = x.Area.IsSubArea, SubAreaNo = x.Area.SubAreaNo }).ToList()));

            CreateMap<Company, CompanyDTO>()
                .ForMember(dest => dest.IncludedAreas, opt => opt.MapFrom(src =>
                    src.IncludedAreas.Select(x => new IncludedAreaDTO { Id = x.AreaId, No = x.Area.No, Sort = x.Area.Sort, Description = x.AreaDescription, IsSubArea = x.Area.IsSubArea, SubAreaNo = x.Area.SubAreaNo }).ToList()));

            CreateMap<PayingOffice, PayingOfficeExportDTO>()
                .ForMember(dest => dest.Properties, opt => opt.MapFrom(src => src.SelectedProperties.Select(x => x.Description)));

            // Areas keeps property rows that are selected or are checkboxes, have an area, and
            // pass src.IsEnabled. The rows are ordered by area Sort. Distinct compares the
            // KeyValuePair pairs by their id and description, so an area referenced by several
            // properties appears once.
            CreateMap<PayingOffice, PayingOfficeListDTO>()
                .ForMember(dest => dest.Properties, opt => opt.MapFrom(src => src.SelectedProperties.Select(x => x.Description)))
                .ForMember(dest => dest.Areas, opt => opt
                    .MapFrom(src => src.PayingOfficesProperties
                        .Where(x => (x.Selected || x.Property.Type == Shared.Entities.PayingOfficeProperty.PropertyType.Checkbox) && x.Property.AreaId != null && src.IsEnabled(x.Property))
                        .OrderBy(x => x.Property.Area.Sort)
                        .Select(x => new KeyValuePair<int, string>(x.Property.Area.Id, x.Property.Area.Description)).Distinct().ToList()));

            CreateMap<PayingOffice, PayingOfficeSelectDTO>()
                .ForMember(dest => dest.IncludedAreas, opt => opt.MapFrom(src =>
                    src.IncludedAreas.Select(x => new IncludedAreaDTO { Id = x.AreaId, No = x.Area.No, Sort = x.Area.Sort, Description = x.AreaDescription, IsSubArea = x.Area.IsSubArea, SubAreaNo = x.Area.SubAreaNo }).ToList()));

            // Area is rebuilt as a new instance holding only Id, No, Sort and Description, so no
            // other Area members are copied. Both members are null when the property has no
            // AreaId.
            CreateMap<PayingOfficeProperty, PayingOfficePropertyDTO>()
                .ForMember(dest => dest.Area, opt => opt.MapFrom(src => src.AreaId == null ? null : new Area { Id = src.Area.Id, No = src.Area.No, Sort = src.Area.Sort, Description = src.Area.Description }))
                .ForMember(dest => dest.AreaQuestions, opt => opt.MapFrom(src => src.AreaId == null ? null : src.Area.AreasQuestions.Select(x => new AreaQuestionDTO { AreaId = x.AreaId, QuestionId = x.QuestionId, No = x.Question.No, Description = x.Question.Description })));

            // Same projection as the map above, but read through the join row's Property.
            CreateMap<PayingOfficesProperties, PayingOfficePropertyDTO>()
                .ForMember(dest => dest.Area, opt => opt.MapFrom(src => src.Property.AreaId == null ? null : new Area { Id = src.Property.Area.Id, No = src.Property.Area.No, Sort = src.Property.Area.Sort, Description = src.Property.Area.Description }))
                .ForMember(dest => dest.AreaQuestions, opt => opt.MapFrom(src => src.Property.AreaId == null ? null : src.Property.Area.AreasQuestions.Select(x => new AreaQuestionDTO { AreaId = x.AreaId, QuestionId = x.QuestionId, No = x.Question.No, Description = x.Question.Description })));

            // Effectiveness is an empty string when none is linked. Otherwise it is the text from
            // GetDescription on State cast to EffectivenessState.
            CreateMap<Measure, MeasureDTO>()
                .ForMember(dest => dest.Effectiveness,
                    opt => opt.MapFrom(src =>
                        src.Effectiveness == null ? "" : ((Effectiveness.EffectivenessState)src.Effectiveness.State).GetDescription()));
        }
    }
}
