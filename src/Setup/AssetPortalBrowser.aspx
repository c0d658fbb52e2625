<%-- Placeholder for the replacement AssetPortalBrowser.aspx, whose content is not in this project. --%>
