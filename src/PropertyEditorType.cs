using System.Windows.Forms.Design;
using System.Drawing.Design;
using System.Windows.Forms;

#pragma warning disable 1591 // missing comment for public member

///<summary>
/// Specifies how the PropertyGrid is to display the field
///</summary>
public enum PropertyEditorType
{
    /// <summary>
    /// Members take values 0 to 4 in declaration order. Inserting or reordering members changes
    /// those values.
    /// </summary>
    Default,    // "Standard behaviour"
    FileName,   // Contains a FileName
    FolderName, // Contains a Foldername
    PrinterName,// Contains a PrinterName
    TemplateName// Contain a Template Name
}

#pragma warning restore 1591 // missing comment for public member
