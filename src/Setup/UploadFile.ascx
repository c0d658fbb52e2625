<%-- Placeholder for the add-on's upload control, whose content is not in this project. --%>
