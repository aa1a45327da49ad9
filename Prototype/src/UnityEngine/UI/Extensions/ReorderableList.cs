/*
 * Declares the re-orderable list component's nested event types: a serializable Unity event and
 * the struct it carries.
 */
namespace UnityEngine.UI.Extensions
{
    using System;
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Events;
    using UnityEngine.UI;
	
    [AddComponentMenu("UI/Extensions/Re-orderable list"), DisallowMultipleComponent, RequireComponent(typeof(RectTransform))]
    public partial class ReorderableList : MonoBehaviour
    {
        [Serializable]
        public class ReorderableListHandler : UnityEvent<ReorderableListEventStruct>
        {
        }

        /// <summary>
        /// Has no fields, so listeners receive an empty value.
        /// </summary>
        public struct ReorderableListEventStruct
        {
        }
    }
}
