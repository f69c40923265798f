/*
 * Three small interfaces that model types implement to expose attachments, user fields, or a
 * user-defined-object record whose Code and Name are settable while every other member is
 * read-only.
 */
using System;

namespace BRAVOVO.Client.Models
{
    public interface ISupportsAttachments
    {
        Attachments Attachments { get; }
    }
    public interface ISupportsUserFields
    {
        UserFields UserFields { get; }
    }
    public interface IUdoMasterData : ISupportsUserFields
    {
        string Code { get; set; }
        string Name { get; set; }
        /// <summary>
        /// These read-only members are nullable, so an implementer may report no value for any of
        /// them.
        /// </summary>
        int? DocEntry { get; }
        string Object  { get; }
        int? LogInst { get; }
        int? UserSign  { get; }
        DateTime? CreateDate { get; }
        DateTime? UpdateDate  { get; }
    }
}
