export function initHubSwitcher(appUrl) {
    const host = document.getElementById('hub-switcher');
    if (!host) return;
    const switcher = document.createElement('eds-hub-switcher');
    switcher.setAttribute('app-url', appUrl);
    host.replaceChildren(switcher);
}
