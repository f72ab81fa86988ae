namespace GateControl.Enums
{
    /// <summary>
    /// Numeric values are codes, not a dense range; an int received from outside may match no
    /// member, so casting it does not validate it.
    /// </summary>
    public enum StatusCodesEnum
    {
        /// <summary>
        /// The codes 0 to 5 cover input and cell validation errors.
        /// </summary>
        NoEntitlement = 0,      // 000 - Nincs használati jog
        UniqueValue = 1,        // 001 - Az adott cella vagy sor egyedi értékkel bír
        WrongSize = 2,          // 002 - Az adott input mérete helytelen
        WrongFormat = 3,        // 003 - Hibás adatformátum
        MissingMandatoryCell = 4,   // 004 - Hinányzó kötelező cella
        NotFoundCellReference = 5,  // 005 - Cellahivatkozas szemantikailag hibás

        NotFoundSchema = 101,   // 101 - Nem található a hivatkozott belépési séma

        NoSRDEVID = 201,        // 201 - Nincs SRDEVID
        NoSRCAUTH = 202,        // 202 - Nincs SRCAUTH

        OfflineDevice = 304,    // 304 - Offline készülék

        NotFoundUserNameOrPhoneNumber = 403,    // 403 - Nem létezik felhasználónév vagy telefonszám
        NoUserName = 404,       // 404 - Felhasználó név és telefon szám is hiányzik

        NoDate = 405,           // 405 - Nincs dátum megadva
        ErrorDuringTransmission = 406,  // 406 - Hiba történt a küldés / fogadás során
        NotAttributableToApplication = 407,  // 407 - Nem alkalmazáshoz rendelhető

        NoEnoughRecord = 408,   // 408 - Nincs elég rekord

        NoSuchCell = 409,       // 409 - Ilyen cella nem létezik

        WrongNameFormat = 410,  // 410 - Hibás név formátum + / -

        /// <summary>
        /// 4101 is a separate code with its own value, not 410 plus a suffix; the members are not
        /// in numeric order.
        /// </summary>
        AlreadyExistOrOtherError = 4101,    // Már létezik ez a felhasználónév vagy másik hiba történt

        NoOnlineGateControlDevice = 411,    // 411 - No online GateControl device

        /// <summary>
        /// DefaultStatus is 999, not zero, so a default-initialised field holds NoEntitlement
        /// rather than DefaultStatus.
        /// </summary>
        DefaultStatus = 999,    // default status

        UnknowError = 666,      // 666 - Ismeretlen hiba
        Error = 607,            // 607 - Hiba
        NoMorePlaceInUserTable = 501,   // 501 - Nincs hely a felhasználók tábládban

        /// <summary>
        /// Both 600 and 601 are kept as separate members; a check meant to match either value must
        /// test both.
        /// </summary>
        IncorrectServerResponse = 600,      // 600 - Hibás szerver válasz
        IncorrectServerResponse2 = 601,     // 601 - Hibás szerver válasz

        // Statuses the app sets itself; numbered apart from the device codes above.
        ElementHasBeenAlreadyModified = 1000,
        ElementHasChangedPreviously = 1001,
        EmptyNameField = 1002,
        ErrAppComFWVerErr = 1003,
        ErrServerOffline = 1004,
        // The holiday saves close on these with the failed dates as the text when some dates
        // failed; SetStatusCode keeps the text as it stands only for DefaultStatus (999).
        ErrorDateFormat = DefaultStatus,
        ErrorDirectoryTable = 1006,
        ErrorIdNumberMustBe404 = 1007,
        ErrorInAppcodeList = 1008,
        ErrorTemplate = 1009,
        FullRegistratedPhoneNumber = 1010,
        GCModeUndermaintenanceOrFault = 1011,
        IdentifiedError = DefaultStatus,
        InvaLidNumberOfItemIsZero = 1013,
        Messagesendingerror = 1014,
        NoDataFound = 1015,
        NoDataToDelete = 1016,
        NoMoreReservedPlaces = 1017,
        STATUS_ERROR_EXCEPTION = 1018,
        STATUS_ERROR_INTERN = 1019,
        STATUS_ERROR_INTERN_READING = 1020,
        STATUS_ERROR_RULE = 1021,
        UndefinedError = 1022,
        Unknownerror = 1023,
        UserNameNullResult = 1024,
        AnotherRegistration = 1025,
        ContainsError = 1026,
        DatabaseSizeLimit = 1027,
        DontExistInTable = 1028,
        Empty = 1029,
        ItemIsInvalid = 1030,
        MissingParameters = 1031,
        NoResponse = 1032,
        NotExistRegistration = 1033,
        PushFailed = 1034,
        PushPartialSuccessed = 1035,
        UnhandledException = 1036,
        UnknownItem = 1037,
        WrongPwdOrExistRegistratedPhoneNumber = 1038
    }
}
