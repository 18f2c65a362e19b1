// Stand-in for the eds-* custom elements of the web-component design system that Enable.Design
// wraps and that no registry serves. It is not that design system: each element reads the
// attributes and properties that the components and their script modules hand it, shows them
// plainly, and raises the events that the modules forward to .NET (see the README).
(() => {
    const isOn = (element, name) => element.hasAttribute(name) && element.getAttribute(name) !== 'false';
    const fire = (element, name, detail) => element.dispatchEvent(new CustomEvent(name, { detail, bubbles: true }));
    // The design system's dialog backdrop and body, for the dialogs that are plain divs and inside
    // the eds-modal element alike. A backdrop lies above the page's positioned content, such as the
    // navigation.
    const dialogRules = '.eds-modal { position: fixed; inset: 0; z-index: 1000; background: #0006 } ' +
        '.eds-modal-body { background: white; margin: 10vh auto; max-width: 40rem }';
    // The design system's classes on markup that Blazor renders outside any shadow root: a filter's
    // selected options, a closed group's rows, and the dialogs.
    document.head.append(Object.assign(document.createElement('style'), {
        textContent: 'eds-filter li.selected { font-weight: bold } .hidden { display: none } ' + dialogRules,
    }));
    const make = (tag, properties = {}, ...children) => {
        const element = Object.assign(document.createElement(tag), properties);
        element.append(...children);
        return element;
    };

    // Builds the shadow root once (build) and brings it up to date on every attribute or
    // property change (update), so a text box keeps its focus and text while the user types.
    class EdsElement extends HTMLElement {
        constructor() {
            super();
            this.attachShadow({ mode: 'open' });
        }
        connectedCallback() {
            if (!this.built) {
                this.built = true;
                this.build(this.shadowRoot);
            }
            this.update();
        }
        attributeChangedCallback() {
            if (this.built) this.update();
        }
        text(name) {
            return this.getAttribute(name) ?? '';
        }
        build() {}
        update() {}
    }

    const define = (tag, type, attributes, properties = []) => {
        type.observedAttributes = attributes;
        for (const property of properties) {
            Object.defineProperty(type.prototype, property, {
                get() { return this['_' + property]; },
                set(value) { this['_' + property] = value; if (this.built) this.update(); },
            });
        }
        customElements.define(tag, type);
    };

    define('eds-accordion', class extends EdsElement {
        build(root) {
            if (!this.hasAttribute('tabindex')) this.tabIndex = 0;
            this.header = make('div', {}, make('slot', { name: 'header' }));
            this.content = make('div', {}, make('slot', { name: 'content' }));
            this.header.addEventListener('click', () => {
                if (isOn(this, 'disabled')) return;
                this.opened = !this.opened;
                this.update(true);
            });
            root.append(this.header, this.content);
        }
        update(byClick) {
            if (!byClick) this.opened = isOn(this, 'open');
            this.header.setAttribute('role', 'heading');
            this.header.setAttribute('aria-level', { large: 2, medium: 3, small: 4 }[this.text('headingsize')] ?? 3);
            this.header.style.opacity = isOn(this, 'disabled') ? 0.5 : 1;
            this.content.hidden = !this.opened;
        }
    }, ['headingsize', 'open', 'disabled']);

    define('eds-drawer', class extends EdsElement {
        build(root) {
            this.panel = make('div', {}, make('slot', { name: 'content' }));
            this.controls = make('div', {}, make('slot', { name: 'control-region' }));
            this.panel.append(this.controls);
            root.append(this.panel);
        }
        update() {
            this.panel.hidden = !this.opened;
            this.controls.hidden = !isOn(this, 'use-control-region');
        }
        open() { this.opened = true; this.update(); }
        close() { this.opened = false; this.update(); }
        toggle() { this.opened = !this.opened; this.update(); }
    }, ['use-control-region', 'full-screen']);

    define('eds-file-upload', class extends EdsElement {
        build(root) {
            this.input = make('input', { type: 'file' });
            this.input.addEventListener('change', () => this.receive(this.input.files));
            this.dropText = make('span');
            this.drop = make('label', {}, this.dropText, this.input);
            this.drop.addEventListener('dragover', event => event.preventDefault());
            this.drop.addEventListener('drop', event => {
                event.preventDefault();
                this.receive(event.dataTransfer.files);
            });
            this.limits = make('p');
            this.message = make('p', { role: 'alert' });
            root.append(this.drop, this.limits, this.message);
        }
        update() {
            this.input.multiple = isOn(this, 'allow-multiple');
            this.dropText.textContent = this.text('drag-and-drop-string');
            this.limits.textContent = `${this.text('max-size-string')}: ${this.text('max-file-size')} MB, ` +
                `${this.text('supported-formats-string')}: ${this.types().join(', ')}`;
        }
        types() {
            return (this.fileTypes ?? []).map(type => type.replace(/^\./, '').toLowerCase());
        }
        receive(fileList) {
            const files = [...fileList];
            const maxBytes = Number(this.text('max-file-size')) * 1024 * 1024;
            const types = this.types();
            const wrongType = files.some(file =>
                types.length && !types.includes(file.name.split('.').pop().toLowerCase()));
            const tooLarge = files.some(file => maxBytes > 0 && file.size > maxBytes);
            this.message.textContent = wrongType ? this.text('file-type-validation-message')
                : tooLarge ? this.text('size-validation-message') : '';
            this.input.value = '';
            if (!wrongType && !tooLarge && files.length) fire(this, 'files-uploaded', files);
        }
    }, ['max-file-size', 'allow-multiple', 'file-type-validation-message', 'size-validation-message',
        'max-size-string', 'supported-formats-string', 'drag-and-drop-string'], ['fileTypes']);

    define('eds-filter', class extends EdsElement {
        build(root) {
            this.label = make('span');
            this.value = make('strong');
            this.button = make('button', { type: 'button' }, this.label, ' ', this.value);
            this.button.addEventListener('click', () => this.opened ? this.close() : this.open());
            this.search = make('input', { type: 'search', placeholder: 'Search' });
            this.search.addEventListener('input', () => fire(this, 'search-term-changed', this.search.value));
            this.secondary = make('slot', { name: 'secondary-list' });
            this.panel = make('div', { hidden: true }, this.search, make('slot', { name: 'main-list' }), this.secondary);
            root.append(this.button, this.panel);
        }
        update() {
            this.label.textContent = this.text('label');
            this.value.textContent = this.text('value');
            this.search.hidden = !isOn(this, 'include-search');
            this.secondary.hidden = !isOn(this, 'include-secondary-list');
        }
        open() {
            this.opened = true;
            this.panel.hidden = false;
            fire(this, 'filter-opened');
        }
        close() {
            if (!this.opened) return;
            this.opened = false;
            this.panel.hidden = true;
            fire(this, 'filter-closed');
        }
    }, ['label', 'value', 'include-search', 'include-secondary-list']);

    define('eds-form-field', class extends EdsElement {
        build(root) {
            this.label = make('label');
            root.append(this.label, make('div', {}, make('slot')));
        }
        update() {
            this.label.textContent = this.text('label');
            this.label.htmlFor = this.text('name');
        }
    }, ['label', 'name']);

    define('eds-auto-fill-search', class extends EdsElement {
        build(root) {
            this.prefixText = make('span');
            this.pills = make('span');
            this.input = make('input', { type: 'text' });
            this.input.addEventListener('input', () => {
                fire(this, 'search-term-changed', this.input.value);
                this.update();
            });
            this.input.addEventListener('keydown', event => {
                if (event.key === 'Backspace' && !this.input.value && this.selected().length) this.clearSelection();
            });
            this.list = make('ul');
            root.append(this.prefixText, this.pills, this.input, this.list);
        }
        selected() {
            return this.selectedItems ?? [];
        }
        clearSelection() {
            this.selectedItems = [];
            fire(this, 'items-cleared');
        }
        pick(item) {
            if (isOn(this, 'multiselect')) {
                if (!this.selected().some(selected => selected.id === item.id)) this.selectedItems = [...this.selected(), item];
                fire(this, 'items-selected', this.selected());
            } else {
                this.selectedItems = [item];
                fire(this, 'item-selected', item);
            }
            this.input.value = '';
            this.update();
        }
        update() {
            this.prefixText.textContent = this.text('prefixtext');
            this.input.placeholder = this.text('placeholdertext');
            this.input.disabled = isOn(this, 'disabled');
            this.pills.replaceChildren(...this.selected().map(item => {
                const pill = make('button', { type: 'button', textContent: item.name });
                pill.addEventListener('click', () => this.clearSelection());
                return pill;
            }));
            const entries = [];
            if (this.input.value) {
                const items = (this.items ?? []).slice(0, Number(this.text('maxnumofitems')) || undefined);
                for (const item of [this.defaultItem, ...items].filter(Boolean)) {
                    const entry = make('li', { tabIndex: 0, textContent: item.name });
                    entry.addEventListener('click', () => this.pick(item));
                    entries.push(entry);
                }
                if (!items.length) entries.push(make('li', { textContent: this.text('emptylisttext') }));
                if (isOn(this, 'showviewmore')) {
                    const viewMore = make('button', { type: 'button', textContent: this.text('viewmoretext') });
                    viewMore.addEventListener('click', () => fire(this, 'view-more-clicked'));
                    entries.push(make('li', {}, viewMore));
                }
            }
            this.list.replaceChildren(...entries);
        }
        clear() {
            this.selectedItems = [];
            this.input.value = '';
            this.update();
        }
    }, ['placeholdertext', 'prefixtext', 'multiselect', 'showviewmore', 'viewmoretext', 'maxnumofitems',
        'clearsearcharialabel', 'emptylisttext', 'appearance', 'disabled'], ['items', 'selectedItems', 'defaultItem']);

    define('eds-toggle-button', class extends EdsElement {
        attributeChangedCallback(name) {
            if (name === 'currentstate') this.current = this.text('currentstate');
            super.attributeChangedCallback();
        }
        update() {
            this.shadowRoot.replaceChildren(...(this.states ?? []).map(state => {
                const button = make('button', { type: 'button', textContent: state.label, disabled: isOn(this, 'disabled') });
                button.setAttribute('aria-pressed', state.id === this.current);
                button.style.fontWeight = state.id === this.current ? 'bold' : '';
                button.addEventListener('click', () => {
                    this.current = state.id;
                    this.update();
                    fire(this, 'state-changed', state.id);
                });
                return button;
            }));
        }
    }, ['name', 'currentstate', 'disabled'], ['states']);

    define('eds-toggle-switch', class extends EdsElement {
        build(root) {
            this.label = make('span');
            this.switch = make('button', { type: 'button', role: 'switch' });
            this.switch.addEventListener('click', () => {
                if (isOn(this, 'disabled')) return;
                this.checked = !this.checked;
                fire(this, 'toggle-changed', this.checked);
            });
            this.description = make('span');
            root.append(this.label, ' ', this.switch, ' ', this.description);
        }
        update() {
            this.label.textContent = this.text('label');
            this.switch.setAttribute('aria-checked', !!this.checked);
            this.switch.textContent = this.checked ? 'On' : 'Off';
            this.switch.disabled = isOn(this, 'disabled');
            this.description.textContent = this.text(this.checked ? 'descriptionon' : 'descriptionoff');
        }
    }, ['name', 'label', 'descriptionon', 'descriptionoff', 'disabled'], ['checked']);

    define('eds-info-message', class extends EdsElement {
        update() {
            const parts = [make('span', { textContent: `${this.text('status')}: ${this.text('message')}` })];
            if (this.text('actiontext')) {
                const action = make('button', { type: 'button', textContent: this.text('actiontext') });
                action.addEventListener('click', () => fire(this, 'action-clicked'));
                parts.push(' ', action);
            }
            this.style.display = this.text('display') === 'block' ? 'block' : 'inline';
            this.shadowRoot.replaceChildren(...parts);
        }
    }, ['status', 'display', 'message', 'actiontext']);

    define('eds-hub-switcher', class extends EdsElement {
        update() {
            this.shadowRoot.replaceChildren(make('a', { href: this.text('app-url'), textContent: 'Hub', style: 'font-size: 1rem' }));
        }
    }, ['app-url']);

    define('eds-profile-menu', class extends EdsElement {
        build(root) {
            this.button = make('button', { type: 'button' });
            this.search = make('input', { type: 'search' });
            this.search.addEventListener('input', () => {
                fire(this, 'search-term-changed', this.search.value);
                this.update();
            });
            this.tenantList = make('ul');
            this.links = make('div');
            this.panel = make('div', { hidden: true }, this.search, this.tenantList, this.links);
            this.button.addEventListener('click', () => this.panel.hidden = !this.panel.hidden);
            root.append(this.button, this.panel);
        }
        update() {
            const user = this.user ?? {};
            this.button.textContent = `${user.name ?? ''} (${user.tenantContext?.name ?? ''})`;
            this.search.placeholder = this.text('search-placeholder-text');
            const term = this.search.value.toLowerCase();
            const tenants = (this.tenants ?? []).filter(tenant => tenant.name.toLowerCase().includes(term));
            this.tenantList.replaceChildren(...tenants.map(tenant => {
                const entry = make('li', { tabIndex: 0, textContent: tenant.name });
                entry.addEventListener('click', () => fire(this, 'tenant-clicked', tenant));
                return entry;
            }));
            if (!tenants.length) this.tenantList.append(make('li', { textContent: this.text('no-results-message') }));
            this.links.replaceChildren(...[this.myAccountAction, this.signOutAction].filter(Boolean)
                .map(action => make('a', { href: action.link, textContent: action.label, style: 'display: block' })));
        }
    }, ['drop-direction', 'search-placeholder-text', 'no-results-message', 'total-tenants-count'],
        ['user', 'myAccountAction', 'signOutAction', 'tenants']);

    define('eds-modal', class extends EdsElement {
        build(root) {
            const close = make('button', { type: 'button', textContent: 'Close', ariaLabel: 'Close' });
            close.addEventListener('click', () => this.removeAttribute('open'));
            this.controls = make('div', {}, make('slot', { name: 'control-region' }));
            this.body = make('div', { role: 'dialog', className: 'eds-modal-body' },
                close, make('slot', { name: 'body' }), this.controls);
            this.backdrop = make('div', { className: 'eds-modal' }, this.body);
            this.backdrop.addEventListener('click', event => {
                if (event.target === this.backdrop && !isOn(this, 'disableclickoutside')) this.removeAttribute('open');
            });
            root.append(make('style', { textContent: dialogRules }), this.backdrop);
        }
        update() {
            const open = this.hasAttribute('open');
            this.backdrop.hidden = !open;
            this.controls.hidden = !isOn(this, 'usecontrolregion');
            this.controls.style.cssText = this.text('controlregionstyle');
            if (open !== !!this.opened) fire(this, open ? 'modal-opened' : 'modal-closed');
            this.opened = open;
        }
    }, ['open', 'size', 'usecontrolregion', 'controlregionstyle', 'disableclickoutside']);

    define('eds-toast', class extends EdsElement {
        update() {
            const dismiss = make('button', { type: 'button', textContent: 'Dismiss' });
            dismiss.addEventListener('click', () => fire(this, 'dismiss-clicked'));
            this.style.display = this.text('display');
            this.shadowRoot.replaceChildren(make('strong', { textContent: this.text('headline') }), ' ',
                make('span', { textContent: this.text('message') }), ' ', dismiss);
        }
    }, ['status', 'display', 'message', 'displaytimer', 'headline']);

    define('eds-help-text', class extends EdsElement {
        build(root) {
            this.icon = make('span', { tabIndex: 0, textContent: '?' });
            this.tip = make('span', { role: 'tooltip', hidden: true, style: 'position: absolute; white-space: nowrap' });
            for (const [event, hidden] of [['mouseenter', false], ['focus', false], ['mouseleave', true], ['blur', true]]) {
                this.icon.addEventListener(event, () => this.tip.hidden = hidden);
            }
            root.append(make('span', { style: 'position: relative' }, this.icon, this.tip));
        }
        update() {
            this.tip.textContent = this.text('text');
            const top = this.text('positiony') === 'top', left = this.text('positionx') === 'left';
            Object.assign(this.tip.style, { bottom: top ? '100%' : '', top: top ? '' : '100%', right: left ? '0' : '', left: left ? '' : '0' });
        }
    }, ['text', 'positiony', 'positionx']);
})();
