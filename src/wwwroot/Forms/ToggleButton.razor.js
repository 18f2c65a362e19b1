export function initToggle(wrapper, dotNet, states) {
    const toggle = wrapper?.querySelector('eds-toggle-button');
    if (!toggle) return;
    toggle.states = states;
    toggle.addEventListener('state-changed', event =>
        dotNet.invokeMethodAsync(toggle.getAttribute('SelectedStateChanged'), event.detail));
}

export function onStatesChanged(wrapper, dotNet, states) {
    const toggle = wrapper?.querySelector('eds-toggle-button');
    if (toggle) toggle.states = states;
}
