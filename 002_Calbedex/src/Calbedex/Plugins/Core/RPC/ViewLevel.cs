/*
 * Carries a level's name, external ID, optional elevation, default drawing name and external ID,
 * and a user type. All are unchecked read-write values.
 */
using System;

namespace Calbedex.Plugins.Core.RPC
{
    public class ViewLevel
    {
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }
        public string ExternalID
        {
            get { return _externalID; }
            set { _externalID = value; }
        }
        /// <summary>
        /// Nullable, so null means no elevation was given, which is distinct from an elevation of
        /// 0. It is null until set.
        /// </summary>
        public Double? Elevation
        {
            get { return _elevation; }
            set { _elevation = value; }
        }
        public string DefaultDrawingName
        {
            get { return _defaultDrawingName; }
            set { _defaultDrawingName = value; }
        }
        public string DefaultDrawingExternalID
        {
            get { return _defaultDrawingExternalID; }
            set { _defaultDrawingExternalID = value; }
        }
        /// <summary>
        /// Until assigned, this holds the zero value of LevelUserTypeEnum.
        /// </summary>
        public LevelUserTypeEnum UserType
        {
            get { return _userType; }
            set { _userType = value; }
        }
        private string _name;
        private string _externalID;
        private Double? _elevation;
        private string _defaultDrawingName;
        private string _defaultDrawingExternalID;
        private LevelUserTypeEnum _userType;
    }
}
