using WelroLio.Core.Service;
using WelroLio.Core.Base;
using WelroLio.Core.Extension;
using WelroLio.Core.Serialization.Cxf1;
using WelroLio.Core.Serialization.Cxf2;
using WelroLio.Core.Data;
using WelroLio.Core.Interfaces;
using CxF;
using CxF3;
using WelroLio.Core.Device;
using WelroLio.Core.Common;
using WelroLio.Core.Generic;
using WelroLio.Core.Model;
using WelroLio.Core.Defaults;
using WelroLio.Core.Validation;
using WelroLio.Core.ComponentModel;
using WelroLio.Core.Resources;
using WelroLio.Core.Exceptions;

namespace WelroLio.Core.Serialization
{
    /// <summary>
    /// Contains the different CxF custom resource types.
    /// </summary>
    public enum CxfCustomResourceTypes
    {
        /// <summary>
        /// NotSet is zero, so a default or uninitialized field reads as no resource type. Members
        /// carry implicit values, so inserting or reordering them changes the numbers of later
        /// ones.
        /// </summary>
        NotSet,
        Palette,
        FanDeck,
        MeasurementMatch
    }
}
