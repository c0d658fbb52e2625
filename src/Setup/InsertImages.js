// Placeholder for the add-on's toolbar script, whose content is not in this project.
