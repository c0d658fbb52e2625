<%-- Placeholder for the add-on's page, whose content is not in this project. --%>
