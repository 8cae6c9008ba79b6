/*
 * Extends the default tolerance provider with the full tolerance list, lookup by object id and a
 * save call.
 */
using System.Collections.Generic;
using WelroLio.Core.ColorObjects;
using WelroLio.Core.StateTrackers;

namespace WelroLio.Core.Models
{
    public interface IDeltaEToleranceListModel : IDefaultDeltaEToleranceProvider
    {
        IList<IDeltaETolerance> Tolerances { get; }
        IDeltaETolerance FindByObjectId(string id);
        void SaveDeltaETolerances();
    }
}
