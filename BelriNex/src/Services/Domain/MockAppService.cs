/*
 * Implements IAppService entirely in memory over one hard-coded sample AppModel with four groups,
 * events, street periods, visits and member assignments, and touches no storage or network. The
 * constructor selects the first group. Get hands out the same sample object, group selection looks
 * groups up by id inside it, and DismissAppModel rebuilds a fresh sample. Push token and location
 * calls accept anything and change nothing.
 */
using System;
using BelriNex.Models;
using System.Linq;
using System.Threading.Tasks;

namespace BelriNex.Services.Domain
{
    /// <summary>
    /// Provides functionality to access application context related mocked data (e.g. carolers, streets, etc.).
    /// </summary>
    public class MockAppService : IAppService
    {
        #region Fields
        /// <summary>
        /// An instance field, so each MockAppService builds its own copy of the sample from this
        /// initializer, and DismissAppModel relies on that to get an untouched one.
        /// HasMultipleGroupAssignments is true and Groups holds four entries. Group is not set here
        /// but by the constructor. The campaign block holds a centre with a marker coordinate and a
        /// contact person with one phone number and an address.
        /// </summary>
        private AppModel _appModel = new AppModel()
        {
            HasMultipleGroupAssignments = true,
            CurrentAttendantForename = "Lilly",
            InstitutionName = "St. Osferth",
            CampaignInformation = new CampaignInformationModel()
            {
                CampaignCentre = new CampaignCentreModel()
                {
                    Street = "Marktstraße",
                    HouseNumber = "3b",
                    PostalCode = "99999",
                    Town = "Cloudcity",
                    Marker = new GeocoordinateModel()
                    {
                        Latitude = 10,
                        Longitude = 10
                    }
                },
                ContactPerson = new PersonModel()
                {
                    Forename = "Peter",
                    Surname = "Priester",
                    PhoneNumbers = new[] { "0151 123456789"},
                    Address = new AddressModel()
                    {
                        Street = "Sumpfweg",
                        HouseNumber = "12a",
                        PostalCode = "59321",
                        Town = "Narnia"
                    }
                }
            },
            Groups = new[]
        {
            new GroupModel()
            {
                // G1 is the fullest group: it has a recent event, three events, four street
                // periods, two member periods and a description. Each group's Tag matches its
                // position in Groups, from 1 to 4.
                Id = "G1",
                Tag = 1,
                Name = "Blaubären",
                RecentEvent = new EventModel()
                {
                    Id = "E1",
                    Title = "Kennenlerntreffen",
                    Start = new DateTimeOffset(2019, 12, 20, 15, 0, 0, TimeSpan.Zero),
                    End = new DateTimeOffset(2019, 12, 20, 16, 0, 0, TimeSpan.Zero),
                    Location = "Pfarrheim St. Elisabeth"
                },
                Events = new[]
                {
                    new EventModel()
                    {
                        // This entry repeats the RecentEvent values but is a separate object, so a
                        // reference comparison between RecentEvent and an Events entry is false
                        // even though the ids match. The events differ in which optional fields
                        // they fill: the first has a location only, the second a description only,
                        // the third both. All times in the sample carry a zero offset.
                        Id = "E1",
                        Title = "Kennenlerntreffen",
                        Start = new DateTimeOffset(2019, 12, 20, 15, 0, 0, TimeSpan.Zero),
                        End = new DateTimeOffset(2019, 12, 20, 16, 0, 0, TimeSpan.Zero),
                        Location = "Pfarrheim St. Elisabeth"
                    },
                    new EventModel()
                    {
                        Id = "E2",
                        Title = "Kronen basteln",
                        Start = new DateTimeOffset(2019, 12, 21, 15, 0, 0, TimeSpan.Zero),
                        End = new DateTimeOffset(2019, 12, 21, 18, 0, 0, TimeSpan.Zero),
                        Description = "Bitte vergesst nicht eure eigenen Scheren mitzubringen. Da haben wir jedes Jahr Engpässe..."
                    },
                    new EventModel()
                    {
                        Id = "E3",
                        Title = "Film gucken",
                        Start = new DateTimeOffset(2020, 1, 6, 9, 0, 0, TimeSpan.Zero),
                        End = new DateTimeOffset(2020, 1, 6, 13, 0, 0, TimeSpan.Zero),
                        Location = "Kino Zentrum",
                        Description = "3D Brillen nicht vergessen!!!"
                    }
                },
                StreetPeriods = new []
                {
                    new StreetPeriodModel()
                    {
                        // This first street period has a time slot and NotScheduled false, and
                        // each of its three streets repeats that slot in its own TimeSlot. Across
                        // G1's four periods, three are scheduled with slots and one is unscheduled
                        // without a TimeSlot.
                        TimeSlot = new TimeSlotModel()
                        {
                            Start = new DateTimeOffset(2020, 1, 6, 9, 0, 0, TimeSpan.Zero),
                            End = new DateTimeOffset(2020, 1, 6, 13, 0, 0, TimeSpan.Zero)
                        },
                        Streets = new[]
                        {
                            new StreetModel
                            {
                                // S1 is assigned completely and not yet started. It is the only
                                // street in the sample with a Line, and the only one whose visits
                                // are in different states: two None, one NotMet and one Completed.
                                Id = "S1",
                                Street = "Bärenheide",
                                AssignmentType = AssignmentType.Complete,
                                State = StreetState.None,
                                TimeSlot = new TimeSlotModel()
                                {
                                    Start = new DateTimeOffset(2020, 1, 6, 9, 0, 0, TimeSpan.Zero),
                                    End = new DateTimeOffset(2020, 1, 6, 13, 0, 0, TimeSpan.Zero)
                                },
                                Visits = new[]
                                {
                                    new VisitModel()
                                    {
                                        // The visit windows split the street's slot into one-hour
                                        // parts: V1 and V2 share the first hour, V3 and V4 the
                                        // second. Optional data varies: V1 has a phone number, a
                                        // coordinate and a note; V2 has a phone number only; V3
                                        // has a forename and a coordinate; V4 has a forename only.
                                        // Visits with the Family salutation never set a forename.
                                        Id = "V1",
                                        Salutation = Salutation.Family,
                                        Surname = "Müller",
                                        HouseNumber = "5a",
                                        State = VisitState.None,
                                        VisitPeriodStart = new DateTimeOffset(2020, 1, 6, 9, 0, 0, TimeSpan.Zero),
                                        VisitPeriodEnd = new DateTimeOffset(2020, 1, 6, 10, 0, 0, TimeSpan.Zero),
                                        PhoneNumber = "0151 123 45 67",
                                        Geocoordinate = new GeocoordinateModel()
                                        {
                                            Latitude = 51.834825,
                                            Longitude = 7.942993
                                        },
                                        Note = "Vorsicht bissiger Hund"
                                    },
                                    new VisitModel()
                                    {
                                        Id = "V2",
                                        Salutation = Salutation.Family,
                                        Surname = "Meier",
                                        HouseNumber = "15",
                                        State = VisitState.None,
                                        VisitPeriodStart = new DateTimeOffset(2020, 1, 6, 9, 0, 0, TimeSpan.Zero),
                                        VisitPeriodEnd = new DateTimeOffset(2020, 1, 6, 10, 0, 0, TimeSpan.Zero),
                                        PhoneNumber = "0151 123 45 67"
                                    },
                                    new VisitModel()
                                    {
                                        Id = "V3",
                                        Salutation = Salutation.Mrs,
                                        Forename = "Susanne",
                                        Surname = "Künne",
                                        HouseNumber = "41",
                                        State = VisitState.NotMet,
                                        VisitPeriodStart = new DateTimeOffset(2020, 1, 6, 10, 0, 0, TimeSpan.Zero),
                                        VisitPeriodEnd = new DateTimeOffset(2020, 1, 6, 11, 0, 0, TimeSpan.Zero),
                                        Geocoordinate = new GeocoordinateModel()
                                        {
                                            Latitude = 51.834825,
                                            Longitude = 7.942993
                                        }
                                    },
                                    new VisitModel()
                                    {
                                        Id = "V4",
                                        Salutation = Salutation.Mr,
                                        Forename = "Peter",
                                        Surname = "Franz",
                                        HouseNumber = "55",
                                        State = VisitState.Completed,
                                        VisitPeriodStart = new DateTimeOffset(2020, 1, 6, 10, 0, 0, TimeSpan.Zero),
                                        VisitPeriodEnd = new DateTimeOffset(2020, 1, 6, 11, 0, 0, TimeSpan.Zero)
                                    }
                                },
                                Note = "Bitte vergesst nicht die Seitenstraßen.",
                                Line = new LineModel()
                                {
                                    Geocoordinates = new System.Collections.Generic.List<GeocoordinateModel>()
                                    {
                                        new GeocoordinateModel()
                                        {
                                            // The two points, in order, form the line. The first
                                            // point equals the coordinate given for V1, V3 and S2.
                                            Latitude = 51.834825,
                                            Longitude = 7.942993
                                        },
                                        new GeocoordinateModel()
                                        {
                                            Latitude = 51.834701,
                                            Longitude = 7.94409
                                        }
                                    }
                                }
                            },
                            new StreetModel
                            {
                                Id = "S2",
                                Street = "Feldweg",
                                AssignmentType = AssignmentType.OnlyVisits,
                                State = StreetState.InProgress,
                                TimeSlot = new TimeSlotModel()
                                {
                                    Start = new DateTimeOffset(2020, 1, 6, 9, 0, 0, TimeSpan.Zero),
                                    End = new DateTimeOffset(2020, 1, 6, 13, 0, 0, TimeSpan.Zero)
                                },
                                Visits = new[]
                                {
                                    new VisitModel()
                                    {
                                        // These visits belong to S2, an OnlyVisits street already
                                        // InProgress that marks its position with a single
                                        // Geocoordinate instead of a Line. All four of its visits
                                        // are still None and share the first-hour window. V6 uses
                                        // Mrs without a forename and V7 uses Mr with one.
                                        Id = "V5",
                                        Salutation = Salutation.Family,
                                        Surname = "Sack",
                                        HouseNumber = "1",
                                        State = VisitState.None,
                                        VisitPeriodStart = new DateTimeOffset(2020, 1, 6, 9, 0, 0, TimeSpan.Zero),
                                        VisitPeriodEnd = new DateTimeOffset(2020, 1, 6, 10, 0, 0, TimeSpan.Zero)
                                    },
                                    new VisitModel()
                                    {
                                        Id = "V6",
                                        Salutation = Salutation.Mrs,
                                        Surname = "Flasche",
                                        HouseNumber = "2",
                                        State = VisitState.None,
                                        VisitPeriodStart = new DateTimeOffset(2020, 1, 6, 9, 0, 0, TimeSpan.Zero),
                                        VisitPeriodEnd = new DateTimeOffset(2020, 1, 6, 10, 0, 0, TimeSpan.Zero)
                                    },
                                    new VisitModel()
                                    {
                                        Id = "V7",
                                        Salutation = Salutation.Mr,
                                        Forename = "Ralf",
                                        Surname = "Pfau",
                                        HouseNumber = "3",
                                        State = VisitState.None,
                                        VisitPeriodStart = new DateTimeOffset(2020, 1, 6, 9, 0, 0, TimeSpan.Zero),
                                        VisitPeriodEnd = new DateTimeOffset(2020, 1, 6, 10, 0, 0, TimeSpan.Zero)
                                    },
                                    new VisitModel()
                                    {
                                        Id = "V8",
                                        Salutation = Salutation.Family,
                                        Surname = "Zwerg",
                                        HouseNumber = "4",
                                        State = VisitState.None,
                                        VisitPeriodStart = new DateTimeOffset(2020, 1, 6, 9, 0, 0, TimeSpan.Zero),
                                        VisitPeriodEnd = new DateTimeOffset(2020, 1, 6, 10, 0, 0, TimeSpan.Zero)
                                    }
                                },
                                Geocoordinate = new GeocoordinateModel()
                                {
                                    Latitude = 51.834825,
                                    Longitude = 7.942993
                                }
                            },
                            new StreetModel
                            {
                                Id = "S4",
                                Street ="Nebelweg",
                                AssignmentType = AssignmentType.Odd,
                                State = StreetState.Completed,
                                TimeSlot = new TimeSlotModel()
                                {
                                    Start = new DateTimeOffset(2020, 1, 6, 9, 0, 0, TimeSpan.Zero),
                                    End = new DateTimeOffset(2020, 1, 6, 13, 0, 0, TimeSpan.Zero)
                                }
                            }
                        },
                        NotScheduled = false
                    },
                    new StreetPeriodModel()
                    {
                        TimeSlot = new TimeSlotModel()
                        {
                            Start = new DateTimeOffset(2021, 1, 6, 10, 0, 0, TimeSpan.Zero),
                            End = new DateTimeOffset(2021, 1, 6, 11, 0, 0, TimeSpan.Zero)
                        },
                        Streets = new[]
                        {
                            new StreetModel
                            {
                                // S3 is the only street in the second period. It is Even and
                                // already Completed and has neither visits nor a location, like S4
                                // in the first period, which is Odd.
                                Id="S3",
                                Street = "Hauptstraße",
                                AssignmentType = AssignmentType.Even,
                                State = StreetState.Completed,
                                TimeSlot = new TimeSlotModel()
                                {
                                    Start = new DateTimeOffset(2021, 1, 6, 10, 0, 0, TimeSpan.Zero),
                                    End = new DateTimeOffset(2021, 1, 6, 11, 0, 0, TimeSpan.Zero)
                                }
                            }
                        },
                        NotScheduled = false
                    },
                    new StreetPeriodModel()
                    {
                        Streets = new []
                        {
                            new StreetModel()
                            {
                                // This is the unscheduled period: NotScheduled is true and no
                                // TimeSlot is set on the period or on its streets. S7 is Partial
                                // and names its part of the street in Title; S8 is Even and sets
                                // no Title.
                                Id = "S7",
                                Street = "Schöne Straße",
                                AssignmentType = AssignmentType.Partial,
                                State = StreetState.None,
                                Title = "1 - 12"
                            },
                            new StreetModel()
                            {
                                Id = "S8",
                                Street = "Regenweg",
                                AssignmentType = AssignmentType.Even,
                                State = StreetState.None
                            }
                        },
                        NotScheduled = true
                    },
                    new StreetPeriodModel()
                    {
                        TimeSlot = new TimeSlotModel()
                        {
                            Start = new DateTimeOffset(2021, 1, 6, 15, 0, 0, TimeSpan.Zero),
                            End = new DateTimeOffset(2021, 1, 6, 18, 0, 0, TimeSpan.Zero)
                        },
                        Streets = new[]
                        {
                            new StreetModel()
                            {
                                // S5 appears again under G2 with the same id, values and slot, so
                                // the two groups hold equal but separate StreetModel objects for
                                // one street.
                                Id = "S5",
                                Street = "Parkallee",
                                AssignmentType = AssignmentType.Partial,
                                State = StreetState.None,
                                TimeSlot = new TimeSlotModel()
                                {
                                    Start = new DateTimeOffset(2021, 1, 6, 15, 0, 0, TimeSpan.Zero),
                                    End = new DateTimeOffset(2021, 1, 6, 18, 0, 0, TimeSpan.Zero)
                                },
                                Title = "12-30"
                            }
                        },
                        NotScheduled = false
                    }
                },
                MemberAssignments = new[]
                {
                    new MemberPeriodModel()
                    {
                        // A member period pairs a time slot with carolers and attendants. The
                        // first slot equals the first street period's slot and the second equals
                        // the last street period's slot; the middle scheduled street period has no
                        // matching member period.
                        TimeSlot = new TimeSlotModel()
                        {
                            Start = new DateTimeOffset(2020, 1, 6, 9, 0, 0, TimeSpan.Zero),
                            End = new DateTimeOffset(2020, 1, 6, 13, 0, 0, TimeSpan.Zero)
                        },
                        Carolers = new[]
                        {
                            new CarolerModel()
                            {
                                // C1 alone fills address, phone numbers, a note and a contact
                                // person who has an address and a phone number. C2 and C3 carry
                                // only an id and names.
                                Id = "C1",
                                Forename = "Max",
                                Surname = "Knabe",
                                Address = new AddressModel()
                                {
                                    Street = "Parkallee",
                                    HouseNumber = "3",
                                    PostalCode = "59321",
                                    Town = "Narnia"
                                },
                                PhoneNumbers =  new [] { "0049 2222 2222222"},
                                ContactPerson = new PersonModel()
                                {
                                    Forename = "Manfred",
                                    Surname = "Knabe",
                                    Address = new AddressModel()
                                    {
                                        Street = "Parkallee",
                                        HouseNumber = "2",
                                        PostalCode = "59321",
                                        Town = "Narnia"
                                    },
                                    PhoneNumbers =  new [] {"0049 3333 3333333"}
                                },
                                Note = "Nussallergie, vor Mittagessen müssen Tabletten eingenommen werden, befinden sich im Umhängebeutel, Frau Heinrich ist bereits informiert."
                            },
                            new CarolerModel()
                            {
                                Id = "C2",
                                Forename = "Simon",
                                Surname = "Knabe"
                            },
                            new CarolerModel()
                            {
                                Id = "C3",
                                Forename = "Josefine",
                                Surname = "Knabe"
                            }
                        },
                        Attendants = new[]
                        {
                            new AttendantModel()
                            {
                                // A1 is the first period's only attendant and has an address and a
                                // phone number.
                                Id = "A1",
                                Forename = "Martha",
                                Surname = "Knabe",
                                Address = new AddressModel()
                                {
                                    Street = "Parkallee",
                                    HouseNumber = "2",
                                    PostalCode = "59321",
                                    Town = "Narnia"
                                },
                                PhoneNumbers = new [] { "0049 1111 1111111"}
                            }
                        }
                    },
                    new MemberPeriodModel()
                    {
                        TimeSlot = new TimeSlotModel()
                        {
                            Start = new DateTimeOffset(2021, 1, 6, 15, 0, 0, TimeSpan.Zero),
                            End = new DateTimeOffset(2021, 1, 6, 18, 0, 0, TimeSpan.Zero)
                        },
                        Carolers = new[]
                        {
                            new CarolerModel()
                            {
                                // C2 and C3 reappear here as new objects with the same ids, so a
                                // reference comparison across periods is false while the ids
                                // match. C4's contact person has a phone number; C5's has none.
                                Id = "C2",
                                Forename = "Simon",
                                Surname = "Knabe"
                            },
                            new CarolerModel()
                            {
                                Id = "C3",
                                Forename = "Josefine",
                                Surname = "Knabe"
                            },
                            new CarolerModel()
                            {
                                Id = "C4",
                                Forename = "Emilia",
                                Surname = "Simon",
                                ContactPerson = new PersonModel()
                                {
                                    Forename = "Maria",
                                    Surname = "Simon",
                                    PhoneNumbers = new [] {"0049 4444 4444444"}
                                }
                            },
                            new CarolerModel()
                            {
                                Id = "C5",
                                Forename = "Amanda",
                                Surname = "Peters",
                                ContactPerson = new PersonModel()
                                {
                                    Forename = "Mara",
                                    Surname = "Peters"
                                }
                            }
                        },
                        Attendants = new[]
                        {
                            new AttendantModel()
                            {
                                // A1 repeats with the same values as a separate object. It is
                                // joined by A2, which has only an id and names.
                                Id = "A1",
                                Forename = "Martha",
                                Surname = "Knabe",
                                Address = new AddressModel()
                                {
                                    Street = "Parkallee",
                                    HouseNumber = "2",
                                    PostalCode = "59321",
                                    Town = "Narnia"
                                },
                                PhoneNumbers = new [] { "0049 1111 1111111"}
                            },
                            new AttendantModel()
                            {
                                Id = "A2",
                                Forename = "Martin",
                                Surname = "Simon"
                            }
                        }
                    }
                },
                Description = "Die Mädchen sind noch sehr jung. Bitte aufpassen, dass sie nicht überfordert werden."
            },
            new GroupModel()
            {
                Id = "G2",
                Tag = 2,
                Name = "Braunbären",
                RecentEvent = new EventModel()
                {
                    Id = "E1",
                    Title = "Kennenlerntreffen",
                    Start = new DateTimeOffset(2019, 12, 20, 15, 0, 0, TimeSpan.Zero),
                    End = new DateTimeOffset(2019, 12, 20, 16, 0, 0, TimeSpan.Zero),
                    Location = "Pfarrheim St. Elisabeth"
                },
                Events = new[]
                {
                    new EventModel()
                    {
                        // G2 has two events, a single street period, and no member assignments or
                        // description. Its E1 and E2 repeat G1's values as separate objects.
                        Id = "E1",
                        Title = "Kennenlerntreffen",
                        Start = new DateTimeOffset(2019, 12, 20, 15, 0, 0, TimeSpan.Zero),
                        End = new DateTimeOffset(2019, 12, 20, 16, 0, 0, TimeSpan.Zero),
                        Location = "Pfarrheim St. Elisabeth"
                    },
                    new EventModel()
                    {
                        Id = "E2",
                        Title = "Kronen basteln",
                        Start = new DateTimeOffset(2019, 12, 21, 15, 0, 0, TimeSpan.Zero),
                        End = new DateTimeOffset(2019, 12, 21, 18, 0, 0, TimeSpan.Zero),
                        Description = "Bitte vergesst nicht eure eigenen Scheren mitzubringen. Da haben wir jedes Jahr Engpässe..."
                    }
                },
                StreetPeriods = new []
                {
                    new StreetPeriodModel()
                    {
                        // G2's only period is scheduled and uses the same slot as G1's last
                        // period.
                        TimeSlot = new TimeSlotModel()
                        {
                            Start = new DateTimeOffset(2021, 1, 6, 15, 0, 0, TimeSpan.Zero),
                            End = new DateTimeOffset(2021, 1, 6, 18, 0, 0, TimeSpan.Zero)
                        },
                        Streets = new[]
                        {
                            new StreetModel()
                            {
                                // Same id, values and slot as S5 under G1.
                                Id = "S5",
                                Street = "Parkallee",
                                AssignmentType = AssignmentType.Partial,
                                State = StreetState.None,
                                TimeSlot = new TimeSlotModel()
                                {
                                    Start = new DateTimeOffset(2021, 1, 6, 15, 0, 0, TimeSpan.Zero),
                                    End = new DateTimeOffset(2021, 1, 6, 18, 0, 0, TimeSpan.Zero)
                                },
                                Title = "12-30"
                            }
                        },
                        NotScheduled = false
                    }
                }
            },
            new GroupModel()
            {
                Id = "G3",
                Tag = 3,
                Name = "Eisbären",
                Events = new[]
                {
                    new EventModel()
                    {
                        // G3 lists Events before RecentEvent. Initializer order does not matter
                        // here, and both describe E2 with equal values as separate objects.
                        Id = "E2",
                        Title = "Kronen basteln",
                        Start = new DateTimeOffset(2019, 12, 21, 15, 0, 0, TimeSpan.Zero),
                        End = new DateTimeOffset(2019, 12, 21, 18, 0, 0, TimeSpan.Zero),
                        Description = "Bitte vergesst nicht eure eigenen Scheren mitzubringen. Da haben wir jedes Jahr Engpässe..."
                    }
                },
                RecentEvent = new EventModel()
                {
                    Id = "E2",
                    Title = "Kronen basteln",
                    Start = new DateTimeOffset(2019, 12, 21, 15, 0, 0, TimeSpan.Zero),
                    End = new DateTimeOffset(2019, 12, 21, 18, 0, 0, TimeSpan.Zero),
                    Description = "Bitte vergesst nicht eure eigenen Scheren mitzubringen. Da haben wir jedes Jahr Engpässe..."
                },
                StreetPeriods = new []
                {
                    new StreetPeriodModel()
                    {
                        // G3's only street period is unscheduled and has no TimeSlot, and G3 has
                        // no member assignments, so none of G3's streets has a time slot.
                        Streets = new[]
                        {
                            new StreetModel()
                            {
                                // S6 is another Partial part of the same street name as S5. The
                                // two are told apart by Id and Title.
                                Id = "S6",
                                Street = "Parkallee",
                                AssignmentType = AssignmentType.Partial,
                                State = StreetState.None,
                                Title = "30a-50"
                            }
                        },
                        NotScheduled = true
                    }
                }
            },
            new GroupModel()
            {
                Id = "G4",
                Tag = 4,
                Name = "Sadbears"
            }
        }
        };
        #endregion

        /// <summary>
        /// Runs after the field initializer, so the sample already exists when the group is
        /// selected.
        /// </summary>
        public MockAppService()
        {
            // Selects G1, so Group is set right after construction. First() would throw if the
            // sample had no groups.
            _appModel.Group = _appModel.Groups.First();
        }

        /// <inheritdoc />
        public async Task SetPushToken(PushTokenModel pushToken)
        {
            // Completes after an empty thread-pool task. The token, even a null one, is neither
            // checked nor stored.
            await Task.Run(() => { });
        }

        public async Task SetLocation(GeocoordinateModel geocoordinate)
        {
            // Same as SetPushToken: the coordinate is ignored and no selected group is required.
            await Task.Run(() => { });
        }

        /// <inheritdoc />
        public async Task<AppModel> Get(bool dismissCache)
        {
            // The same instance is returned until DismissAppModel and the dismissCache flag is
            // ignored, so callers mutate the shared sample.
            return await Task.FromResult(_appModel);
        }

        /// <inheritdoc />
        public Task SetCurrentGroup(GroupModel group)
        {
            // Looks the group up by Id, so Group becomes the sample's own instance rather than the
            // object passed in. An id not in Groups sets Group to null, and a null group throws
            // NullReferenceException when group.Id is read.
            _appModel.Group = _appModel.Groups.FirstOrDefault(x => x.Id == group.Id);
            // A completed Task<bool> serves as the Task result. Nothing is persisted, so the
            // selection lasts only as long as this instance's sample.
            return Task.FromResult(true);
        }

        /// <inheritdoc />
        public Task SetCurrentGroup(string groupId)
        {
            // Unlike AppService, an unknown or null id is accepted and clears the selection; for
            // example "G9" leaves Group null.
            _appModel.Group = _appModel.Groups.FirstOrDefault(x => x.Id == groupId);
            return Task.FromResult(true);
        }

        /// <inheritdoc />
        public async Task DismissAppModel()
        {
            // A fresh sample, with G1 selected, replaces the model, as at start.
            _appModel = new MockAppService()._appModel;
            // Awaiting the empty task only keeps the method asynchronous; the replacement above is
            // already complete.
            await Task.Run(() => { });
        }
    }
}
