/*
 * Field attribute that stores one string given at construction, readable and replaceable through
 * LabelText.
 */
using System;

[AttributeUsage(AttributeTargets.Field)]
sealed class FieldLabelAttribute : Attribute
{
    private string _apiValue;

    public FieldLabelAttribute(string apiValue)
    {
        LabelText = apiValue;
    }

    public string LabelText { get => _apiValue; set => _apiValue = value; }
}
