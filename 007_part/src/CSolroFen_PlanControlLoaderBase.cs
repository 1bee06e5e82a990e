namespace PlanningBoard
{
    /// <summary>
    /// What a resource wrapper asks of its loader: the descriptors of the appointments and of
    /// their status class, which the loader takes from the layout's time scale column.
    /// </summary>
    public abstract class CSolroFen_PlanControlLoaderBase
    {
        public abstract unsafe CSolroFen_ComplexAttributeDescriptor* GetAppointmentStatusShortAttribute();
        public abstract unsafe CSolroFen_EntityDescriptor* GetAppointmentStatusEntityDescriptor();
        public abstract unsafe CSolroFen_EntityDescriptor* GetAppointmentEntityDescriptor();
    }
}
