/*
 * Declares the read-only views that descriptor wrappers answer: an attribute gives its names, help
 * text, format limits, unit, semantic type and an entity descriptor; an entity gives its name; the
 * complex attribute view has no members.
 */
using System;
using SolroFen.Internal.Model.Descriptor;

namespace SolroFen.Internal.Model.Interfaces
{
    /// <summary>
    /// What the model and the CAD attribute descriptors both answer.
    /// </summary>
    public interface IAttributeDescriptor
    {
        UnitBase Unit { get; }
        string Type { get; }
        string Name { get; }
        string PrintName { get; }
        string HelpText { get; }
        ushort Precision { get; }
        uint Length { get; }
        bool Needed { get; }
        IEntityDescriptor EntityDesc { get; }
    }

    public interface IEntityDescriptor
    {
        string Name { get; }
    }

    public interface IComplexAttributeDescriptor
    {
    }
}
