namespace FC_OfficeHelper_AddIn.View
{
    // The namespace TaskPaneController imports; it holds no type.
}
