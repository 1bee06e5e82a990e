// Stand-in for the native core's entity dialogs that the planning board loader (007) opens: the
// select-entity dialog and the entity dialog. Not the product's code: plain WinForms forms over the
// kernel stand-in's entities (stubs/Kernel), compiled into the PlanningBoard assembly because the
// Kernel assembly has no WinForms.
using System.Collections.Generic;
using System.Windows.Forms;

public static unsafe class PlusLoader_Dialogs
{
    /// <summary>
    /// The text of every attribute of the entity except ID and class name, in class order.
    /// </summary>
    static List<string[]> Values(CSolroFen_Entity* pEntity)
    {
        var values = new List<string[]>();
        CSolroFen_EntityDescriptor* pClass = PlusLoader_BasisModule.GetEntityDescriptor(pEntity);
        SolroFen.Internal.Native.EntityDescriptor* pRecord = Kernel.Metadata.GetEntityDescriptor(pClass);
        for (int i = 0; i < pRecord->nAttributes; i++)
        {
            CSolroFen_AttributeDescriptor* pAttribute = pRecord->ppAttributes[i];
            if (pAttribute == pClass->pIdAttribute || pAttribute == pClass->pClassAttribute)
                continue;
            string csName = new string(pAttribute->sName);
            CSolroFen_ComplexAttributeDescriptor* pPath = Kernel.Metadata.FindComplexAttribute(pClass, csName);
            // a reference shows the referenced entity's first value
            CSolroFen_Entity* pReferenced = (pAttribute->pForeignEntity == null) ? null : PlusLoader_BasisModule.GetReference(pEntity, pPath);
            List<string[]> referenced = (pReferenced == null) ? null : Values(pReferenced);
            values.Add(new[] { csName, (referenced != null && referenced.Count > 0) ? referenced[0][1] : PlusLoader_BasisModule.GetString(pEntity, pPath) });
        }
        return values;
    }

    static Form NewDialog(string csTitle, Control content)
    {
        var form = new Form { Text = csTitle, Width = 320, Height = 260, StartPosition = FormStartPosition.CenterParent, MinimizeBox = false, MaximizeBox = false };
        var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
        content.Dock = DockStyle.Fill;
        form.Controls.Add(content);
        form.Controls.Add(ok);
        form.AcceptButton = ok;
        return form;
    }

    /// <summary>
    /// Lists the live entities of the class; returns the chosen one, or null when cancelled.
    /// </summary>
    public static CSolroFen_Entity* SelectEntity(CSolroFen_EntityDescriptor* pClass, string csTitle)
    {
        if (pClass == null)
            return null;
        CSolroFen_EntityList* pList = PlusLoader_BasisModule.GetCache(pClass);
        var list = new ListBox();
        for (int i = 0; i < PlusLoader_BasisModule.GetCount(pList); i++)
            list.Items.Add(string.Join(", ", Values(PlusLoader_BasisModule.GetAt(pList, i)).ConvertAll(value => value[1])));
        using (Form form = NewDialog(csTitle, list))
        {
            list.DoubleClick += (sender, e) => form.DialogResult = DialogResult.OK;
            if (form.ShowDialog() != DialogResult.OK || list.SelectedIndex < 0)
                return null;
            return PlusLoader_BasisModule.GetAt(pList, list.SelectedIndex);
        }
    }

    /// <summary>
    /// Shows the entity's attribute values.
    /// </summary>
    public static void ShowEntity(CSolroFen_Entity* pEntity)
    {
        var view = new ListView { View = View.Details, FullRowSelect = true };
        view.Columns.Add("Attribut", 120);
        view.Columns.Add("Wert", 160);
        foreach (string[] value in Values(pEntity))
            view.Items.Add(new ListViewItem(value));
        using (Form form = NewDialog(new string(PlusLoader_BasisModule.GetEntityDescriptor(pEntity)->sPrintname), view))
            form.ShowDialog();
    }
}
