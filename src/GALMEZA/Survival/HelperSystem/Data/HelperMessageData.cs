/*
 * Serializable description of one helper message: its id, screen position, typing speed,
 * localization key and hint, and the settings for an optional highlight and gesture.
 */
using GALMEZA.Survival.UI.Gestures;
using GALMEZA.Survival.UI.Helper;
using UnityEngine;

namespace GALMEZA.Survival.HelperSystem.Data
{
    [System.Serializable]
    public class HelperMessageData : IHelperUnit
    {
        public HelperMessageType MessageID;
        /// <summary>
        /// XmlIgnore keeps XML serialization from writing the id twice: once through the field and
        /// once through this property.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public HelperMessageType HelperMessageId { get { return MessageID; } private set {MessageID = value; } }
        public HelperUIPositionType PositionID;
        
        public float TypingSpeed;

        public string LocalizationKey;
        public string Hint;

        public bool IsHighlightActive;
        public Vector2 HighlightOffset;
        public Vector2 HighlightScale;

        public bool IsGestureActive;
        public GestureManager.GestureType Gesture;
        public Vector2 GestureOffset;

        /// <summary>
        /// An explicit public parameterless constructor is what XmlSerializer needs to create
        /// instances.
        /// </summary>
        public HelperMessageData() { }
    }
}
