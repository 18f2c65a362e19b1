export function handleAccordionNavigation(key) {
    const accordions = [...document.querySelectorAll('eds-accordion')];
    const current = accordions.findIndex(accordion => accordion.contains(document.activeElement));
    accordions[current + (key === 'ArrowDown' ? 1 : -1)]?.focus();
}
