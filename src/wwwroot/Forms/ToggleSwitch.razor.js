export function initToggle(wrapper, dotNet, checked) {
    const toggle = wrapper?.querySelector('eds-toggle-switch');
    if (!toggle) return;
    toggle.checked = checked;
    toggle.addEventListener('toggle-changed', event => dotNet.invokeMethodAsync('OnToggleChanged', event.detail));
}

export function setToggle(wrapper, checked) {
    const toggle = wrapper?.querySelector('eds-toggle-switch');
    if (toggle) toggle.checked = checked;
}
