// The example page on the real host (./start.sh), driven in Debian's Chromium.
const { test, before, after } = require('node:test');
const assert = require('node:assert');
const { chromium } = require('playwright-core');

const url = 'http://127.0.0.1:' + (process.env.PORT || 8080) + '/Default.aspx';
let browser;

before(async () => {
	browser = await chromium.launch({ executablePath: '/usr/bin/chromium', headless: true,
		args: ['--no-sandbox', '--disable-gpu', '--disable-background-networking', '--disable-component-update', '--disable-sync'] });
});
after(() => browser.close());

async function open() {
	const page = await browser.newPage();
	await page.goto(url);
	return page;
}

// The list's state: visible, selected value, option count, and its box beside the textbox table's
const list = (page, id) => page.evaluate((id) => {
	const list = document.getElementById(id), table = document.getElementById(id + '_textbox').closest('table');
	return { display: list.style.display, value: list.value, count: list.options.length, size: list.size,
		box: list.getBoundingClientRect().toJSON(), table: table.getBoundingClientRect().toJSON() };
}, id);

test('draws the textbox table and its image, then the hidden list of the query rows', async () => {
	const html = await (await fetch(url)).text();
	const combo = html.slice(html.indexOf('Combo_textbox'), html.indexOf('</select>'));
	assert.match(combo, /<img id='Combo_img' src='\.\/ComboWithAdjustableDropDownWidth\.gif' width='26'[^]*<\/table>\s*<select name="Combo" id="Combo"/);
	assert.deepStrictEqual([...combo.matchAll(/<optgroup label="(\w+)">/g)].map(m => m[1]), ['Fruit', 'Spices', 'Vegetables']);
	assert.match(combo, /<option value="3" extra="hot" >Salt &amp; Pepper &lt;mixed&gt;, coarse ground for the table<\/option>/);
	assert.match(combo, /<\/optgroup>\s*<option value="" selected="selected"><\/option>\s*$/);
	const pick = html.slice(html.indexOf('Pick_textbox'));
	assert.match(pick, /^Pick_textbox' type='text' readonly='readonly' style="border:0px;; " size="8"/);
	assert.match(pick, /<option value="3" >Salt&nbsp;&amp;&nbsp;Pepper[^]*<option value="4"  selected="selected">Carrot<\/option>\s*<option value="0">None<\/option>\s*<\/select>/);
	assert.deepStrictEqual(pick.match(/<select[^>]* style="([^"]*)"/)[1].split(';').sort(),
		['', 'background-color:LightYellow', 'display:none', 'left:10px', 'position:absolute', 'top:0px']);
	const content = await (await fetch(url.replace('Default', 'Content'))).text();
	assert.match(content, /Combo_textbox' type='text' style="border:0px;; "[^]*<option value="4" >Carrot<\/option>/);
});

test('includes the script once and runs each combo\'s Init', async () => {
	const html = await (await fetch(url)).text();
	assert.strictEqual(html.split('<script src="./ComboWithAdjustableDropDownWidth.js"').length, 2);
	assert.strictEqual(html.split('ComboWithAdjustableDropDownWidth.Init(').length, 3);
	const page = await open();
	assert.strictEqual(await page.inputValue('#Pick_textbox'), 'Carrot');
	await page.close();
});

test('the image drops the list under the textbox, as wide as its longest entry', async () => {
	const page = await open();
	await page.click('#Combo_img');
	const dropped = await list(page, 'Combo');
	assert.strictEqual(dropped.display, '');
	assert.strictEqual(dropped.size, 5);
	assert.strictEqual(dropped.box.left, dropped.table.left);
	assert.strictEqual(dropped.box.top, dropped.table.bottom);
	assert.ok(dropped.box.width > dropped.table.width);
	assert.ok(await page.$eval('#Combo', (l) => l.scrollWidth <= l.clientWidth && document.activeElement == l));
	await page.click('#Combo_img');
	assert.strictEqual((await list(page, 'Combo')).display, 'none');
	await page.close();
});

test('the narrow list is widened to the textbox table', async () => {
	const page = await open();
	await page.$eval('#Combo option[value="3"]', (o) => o.remove());
	await page.click('#Combo_img');
	const dropped = await list(page, 'Combo');
	assert.strictEqual(dropped.box.width, dropped.table.width);
	await page.close();
});

test('picking an entry fills the textbox, closes the list and runs the page\'s onchange', async () => {
	const page = await open();
	await page.click('#Combo_img');
	await page.selectOption('#Combo', '3');
	assert.strictEqual(await page.inputValue('#Combo_textbox'), 'Salt & Pepper <mixed>, coarse ground for the table');
	assert.strictEqual((await list(page, 'Combo')).display, 'none');
	assert.strictEqual(await page.textContent('#extra'), 'hot');
	await page.close();
});

test('typed text becomes the selected option, and an existing one is reused', async () => {
	const page = await open();
	await page.fill('#Combo_textbox', 'Kiwi');
	await page.press('#Combo_textbox', 'Tab');
	assert.deepStrictEqual(await page.$eval('#Combo', (l) => [l.value, l.options.length]), ['Kiwi', 6]);
	await page.fill('#Combo_textbox', 'Banana');
	await page.press('#Combo_textbox', 'Tab');
	assert.deepStrictEqual(await page.$eval('#Combo', (l) => [l.value, l.options.length]), ['2', 6]);
	assert.ok(await page.$eval('#Pick_textbox', (t) => t.readOnly));
	await page.close();
});

test('a picked value is posted back and selected again', async () => {
	const page = await open();
	await page.click('#Pick_img');
	await page.selectOption('#Pick', '2');
	await Promise.all([page.waitForNavigation(), page.click('#Submit')]);
	assert.strictEqual(await page.textContent('#Result'), ' / 2');
	assert.strictEqual(await page.$eval('#Pick option[value="2"]', (o) => o.selected), true);
	assert.strictEqual(await page.inputValue('#Pick_textbox'), 'Banana');
	await page.close();
});

test('typed text is posted back as the selected extra option', async () => {
	const page = await open();
	await page.fill('#Combo_textbox', 'Kiwi & Lime');
	await page.press('#Combo_textbox', 'Tab');
	await Promise.all([page.waitForNavigation(), page.click('#Submit')]);
	assert.strictEqual(await page.textContent('#Result'), 'Kiwi & Lime / 4');
	assert.strictEqual(await page.$eval('#Combo', (l) => l.options[l.options.length - 1].selected && l.value), 'Kiwi & Lime');
	assert.strictEqual(await page.inputValue('#Combo_textbox'), 'Kiwi & Lime');
	await page.close();
});
