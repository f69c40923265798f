namespace Sheriff.Models
{
    /// <summary>
    /// Service call types (OSCT.callTypeID).
    /// </summary>
    public enum CallTypes : short { Reclamo = 1, Supervisoria = 2, EjecucionTecnica = 3, EjecucionSinCosto = 4, EjecucionSinCostoGarantia = 5, EjecucionGestionCobranza = 6 }

    /// <summary>
    /// Problem subtypes (OPST.ProSubTyId).
    /// </summary>
    public enum ProblemSubTypeEnum : short { MantenimientoPreventivo = 1, ERR01 = 2, ERR02 = 3, Otros = 4, Desarrollo = 5 }

    /// <summary>
    /// Warranty state of an equipment card, as the queries compute it.
    /// </summary>
    public enum WarrantyStatusEnum { ContratoRegular = 0, Garantia = 1, PorCobrar = 2 }

    public enum TipoTarjetaEnum { Equipo = 0, Componente = 1 }

    /// <summary>
    /// Values of the contracts' U_TipoTiempoResp and U_TipoTiempoReso fields.
    /// </summary>
    public enum TipoTiempoREnum { HorasHabiles = 1, HorasNaturales = 2 }

    /// <summary>
    /// The state the equipment was found in, as the schedule page offers it.
    /// </summary>
    public enum ActivityCondition { Normal, Bad }

    /// <summary>
    /// The object types the details page is opened for, as ERP object numbers.
    /// </summary>
    public enum SourceType { Activity = BRAVOVO.Client.Models.BoObjectTypes.oContacts }
    public enum BaseObjTypes { ARIN0 = BRAVOVO.Client.Models.BoObjectTypes.oCustomerEquipmentCards, EREN0 = BRAVOVO.Client.Models.BoObjectTypes.oServiceContracts }
}
