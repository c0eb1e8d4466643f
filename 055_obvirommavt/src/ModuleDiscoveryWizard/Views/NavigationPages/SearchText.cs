namespace obviro.mm.avt.ModuleDiscoveryWizard.Views.NavigationPages
{
    /// <summary>
    /// Raised with the search text typed by the user, in lower case.
    /// </summary>
    public delegate void SearchText(string searchText);
}
